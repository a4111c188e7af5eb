// One game for all the tests, created and run as Program does, on a thread of its own. SDL's
// virtual game controller stands in for pad one, and a component runs the tests' steps once a
// frame, after the frame's pad state has been read.
using System.Reflection;
using System.Runtime.InteropServices;
using I_Want_It;
using Microsoft.Xna.Framework;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameFixture : IDisposable
{
    public const int A = 0, B = 1, Back = 4, Start = 6, Up = 11, Down = 12, Left = 13, Right = 14;
    public const int LeftX = 0, LeftY = 1;
    const string Sdl = "SDL2";

    public Game1 Game;
    public int Frame;
    // Each screen the game showed, with the frame it was first seen on.
    public readonly List<(int Frame, string State)> Seen = new List<(int, string)>();
    public readonly ManualResetEventSlim Ended = new ManualResetEventSlim();

    int padIndex = -1;
    IntPtr pad;
    volatile Func<bool> step;
    Exception failure;
    readonly ManualResetEventSlim stepDone = new ManualResetEventSlim();

    static GameFixture()
    {
        // The very SDL library that MonoGame loaded, so the virtual pad is seen by its GamePad.
        NativeLibrary.SetDllImportResolver(typeof(GameFixture).Assembly, (name, assembly, path) =>
            NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "runtimes", "linux-x64", "native", "libSDL2-2.0.so.0")));
    }

    public GameFixture()
    {
        var created = new ManualResetEventSlim();
        new Thread(() =>
        {
            using (Game = new Game1())
            {
                // One Update for every Draw, so a frame that a test counts is one frame of the game.
                Game.IsFixedTimeStep = false;
                Game.Components.Add(new Driver(this));
                created.Set();
                Game.Run();
            }
            Ended.Set();
        }).Start();
        created.Wait();
        Until(() => Get<state>("State") == state.Title && Get<int>("Fade") == 0, 120000);
    }

    public void Dispose()
    {
        if (!Ended.IsSet)
        {
            Do(() => Game.Exit());
            Ended.Wait(10000);
        }
    }

    // Runs the step once a frame on the game's thread until it answers true.
    public void Until(Func<bool> until, int timeoutMs = 20000)
    {
        failure = null;
        stepDone.Reset();
        step = until;
        if (!stepDone.Wait(timeoutMs))
        {
            step = null;
            throw new TimeoutException("The game did not reach the awaited point.");
        }
        if (failure != null)
            throw new TargetInvocationException(failure);
    }

    public void Do(Action action) => Until(() => { action(); return true; });

    public T Read<T>(Func<T> read)
    {
        T value = default;
        Do(() => value = read());
        return value;
    }

    public void Frames(int count) => Until(() => --count <= 0);

    public T Get<T>(string field) => (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);

    public void Set(string field, object value) => typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Game, value);

    public object Call(string method, params object[] args) => typeof(Game1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Game, args);

    public void Hold(int button, bool down) => Do(() => Button(button, down));

    // Sets a button from inside a step; the game reads it on its next frame.
    public void Button(int button, bool down) => SDL_JoystickSetVirtualButton(pad, button, (byte)(down ? 1 : 0));

    public void Press(int button)
    {
        Hold(button, true);
        Frames(2);
        Hold(button, false);
        Frames(2);
    }

    public void Stick(int axis, short value) => Do(() => SDL_JoystickSetVirtualAxis(pad, axis, value));

    public void Unplug() => Do(() => SDL_JoystickDetachVirtual(padIndex));

    public void Plug() => Do(Attach);

    // A virtual pad with the six axes and fifteen buttons of a game controller.
    void Attach() => pad = SDL_JoystickOpen(padIndex = SDL_JoystickAttachVirtual(1, 6, 15, 1));

    class Driver : DrawableGameComponent
    {
        readonly GameFixture fixture;

        public Driver(GameFixture fixture) : base(fixture.Game) => this.fixture = fixture;

        public override void Update(GameTime gameTime)
        {
            fixture.Frame++;
            var state = fixture.Get<state>("State").ToString();
            if (fixture.Seen.Count == 0 || fixture.Seen[^1].State != state)
                fixture.Seen.Add((fixture.Frame, state));
        }

        public override void Draw(GameTime gameTime)
        {
            if (fixture.padIndex < 0)
                fixture.Attach();

            var current = fixture.step;
            if (current == null)
                return;
            bool done;
            try
            {
                done = current();
            }
            catch (Exception e)
            {
                fixture.failure = e;
                done = true;
            }
            if (done)
            {
                fixture.step = null;
                fixture.stepDone.Set();
            }
        }
    }

    [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
    [DllImport(Sdl)] static extern int SDL_JoystickDetachVirtual(int index);
    [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int index);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
    [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
}

// Runs a class's tests in the order of their names.
public class ByName : ITestCaseOrderer
{
    public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase =>
        testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
}
