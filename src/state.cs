/*
 * Lists eight named states, including Load, Title, Play and Highscores.
 */
namespace I_Want_It {
    enum state {
        Load,
        Title,
        Play,
        MIROVIA,
        Splash,
        Highscores,
        Awards,
        Beat
    }
}
