/*
 * Runs a small gamepad-driven console game as one state machine: each frame, Update sends input to
 * the handler for the current state (load, splash, title menu, cover carousel, scrolling text
 * list, play, or final screen), and Draw renders that same state. States change only through
 * FadeTo and FadeScreen, which darken the screen, swap State at full black, run that state's init
 * and then fade back in. Navigation is frozen while a fade is running or a message box is open.
 * Play works as a press counter: each fresh A press plays a random boy voice clip, another voice
 * clip plays every few presses, and reaching the level's target plays a win clip. The MediaPlayer
 * flags decide when the next press is accepted. Trial mode limits play to the first level and adds
 * a purchase menu entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace I_Want_It
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Created in the constructor, which also sets the 1280x720 back buffer that every
        /// hard-coded screen coordinate below assumes.
        /// </summary>
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Control holds this frame's read of a pad and is set by whichever state handler runs.
        /// Update copies it into Old_Control at the end of each frame, so a check for "pressed now
        /// and released in Old_Control" sees a press only on its first frame. While a fade runs, no
        /// handler reads the pad, so both hold the same value.
        /// </summary>
        GamePadState Control;
        GamePadState Old_Control;

        /// <summary>
        /// Starting in Load makes the first frames draw the upsell image and call Load().
        /// TargetState keeps the destination of a running fade until FadeScreen applies it at full
        /// black.
        /// </summary>
        state State = state.Load;
        state TargetState;

        /// <summary>
        /// Error carries a pending message box request from Error_Call to Error_Show across frames.
        /// MIROVIA carries the carousel's index, slide animation and zoom timers between
        /// MIROVIA_Nav and MIROVIA_Draw.
        /// </summary>
        error Error = new error();
        CameraState MIROVIA = new CameraState();

        SpriteFont Font;
        SpriteFont Font2;

        /// <summary>
        /// The XACT "Music" category. The menu's music toggle sets its volume to 0 or 1, so it
        /// affects only cues in that category and not the MediaPlayer voice clips.
        /// </summary>
        AudioCategory Volume;

        AudioEngine MyAudioEngine;
        WaveBank MyWaveBank;
        SoundBank MySoundBank;

        /// <summary>
        /// The current background cue. An XACT cue cannot play again once stopped, so every music
        /// change stops it and fetches a fresh cue with GetCue before calling Play.
        /// </summary>
        Cue Music;

        /// <summary>
        /// One cover per entry of Titles, loaded in MIROVIA_Init from "cover (0)" up to "cover
        /// (61)". The array length also sets the thumbnail spacing and the wrap points of the
        /// carousel.
        /// </summary>
        Texture2D[] image_covers = new Texture2D[62];

        Texture2D
            image_title,
            image_box,
            image_mirovia_bar,
            image_mirovia_back,
            image_mirovia_arrow,
            image_mirovia_controls,
            image_mirovia_logo,
            image_mirovia_coin,
            image_control_a,
            image_control_b,
            image_control_x,
            image_control_y,
            image_control_back,
            image_menu_pointer,
            image_upsell,
            image_control_left_stick;

        /// <summary>
        /// Entry i is the caption for image_covers[i]. MIROVIA_Draw indexes this array with
        /// MIROVIA.Image, so it must keep the same 62 entries, in the same order, as the cover
        /// array.
        /// </summary>
        string[] Titles = new string[]
        {
            "A Killer's Dream",
            "Crisis Nuclear Holocaust",
            "Mirror",
            "Advanced Rock Paper Scissors",
            "Arrow Run",
            "Bed Time Nursery Rhymes",
            "Blow",
            "Cassie's Corner",
            "Cassie's Animal Sounds",
            "Cassie's Christmas Magic",
            "Head Shot",
            "Head Shot 2",
            "Head Shot Z",
            "Head Shot God",
            "The Drinking Game",
            "The Headsman",
            "Wacky Water Fun",
            "War: The Card Game Advanced",
            "Who Did I Date Last Night?",
            "Reef Rave",
            "Hotel Danger",
            "Boom Chick Chick",
            "Mind Warp",
            "Murder On Snake Road",
            "Asylum",
            "Hockey Fights",
            "Toad Man's Bizarre Quest",
            "Catch Me If You Can",
            "Johnny's Minefield",
            "Johnny's Skydiving Lessons",
            "Ranger",
            "Try Not To Fart",
            "RAID",
            "So Many Girls So Little Time",
            "Game 35",
            "Outbreak On Uranus",
            "Shooting Models",
            "Fortune Cookies In Bed",
            "Office Affairs",
            "LOAD",
            "Lazy Gamer",
            "Why Did I Buy This?",
            "Drop Zone",
            "Shoot or Date",
            "Virtual Money Plant",
            "Hide and Scare",
            "Fatal Seduction",
            "The Jump Hero",
            "No Luca No",
            "The Secret To The Perfect Pickup Line",
            "Who's the Daddy?",
            "Who's the Daddy? 2",
            "Bloody Mary",
            "Homeless",
            "Don't Be Nervous Talking To Girls",
            "Sins of the Flesh",
            "One Finger Death Punch",
            "Learn To Eat",
            "The Heckler",
            "Cooties: Patient Zero",
            "Censored",
            "I Want It!"
        };

        /// <summary>
        /// Each entry becomes one 28-pixel row in the Awards screen, and empty strings act as blank
        /// spacer rows. The array length alone sets how far the list can scroll.
        /// </summary>
        string[] Comments = new string[]
        {
            "Bloody Mary sucked.",
            "",
            "That's why they're DalsaZa, they weren't good enough for gold.",
            "",
            "Can't you read your own list here?  No one likes you.",
            "",
            "You guys get your kicks making pathetic 'games' while hurting the reputation of XBLIG, driving away",
            "potential customers, and making indie developers leave the service.  You've gotten away with it for far",
            "too long.  Biggest trolls on the internet.  Your memberships should be banned.",
            "",
            "Toadman is the most depressing game ever on multiple levels.",
            "",
            "Damn you DalsaZa Games. I hate you so much.",
            "",
            "Unfortunately, DalsaZa Games often choose to make garbage games in an effort to (I assume this is",
            "their master plan) fund more dedicated efforts.",
            "",
            "Why do you have an awards and accolades section when you haven't won anything?",
            "",
            "I would like to think we're all adults here, but that's probably giving DalsaZa Games too much credit.",
            "They make titles with attention-grabbing names and “mature” themes and it lures people in, at least for",
            "a demo. Once they see the shoddy graphics and horrible gameplay, or that the “adult games” have",
            "dialog that sounds like a recess time conversation among third graders, they not only quit the game, but",
            "they leave the entire channel.",
            "",
            "Homeless was like a crappy student film.",
            "",
            "I would say your awards and accolades section is your worst idea, but your game Why Did I Guy This was",
            "your worst idea ever.",
            "",
            "Why do you torture us with your games that aren't funny?  You're not funny.",
            "",
            "Screw you and your garbage games!",
            "",
            "Cassie's Animal Sounds is the worst game I've ever played.",
            "",
            "Why instead of making so many games take your time develop a good decent idea and make one good",
            "full game with all your talent.  Make it something you enjoy and love.  Make it with awesome",
            "graphics fun gameplay.  Make a detective game a third person or something.  Think of something cool.",
            "",
            "I'm going to do whatever I can to stop you because evil like you must be destroyed.",
            "",
            "Why does this company even exist...? *face palm*",
            "",
            "They want you to be curious and download, then pay for it. They're an entire company of TROLLS!",
            "",
            "I look forward to 'No, Luca, quit farting on girls!' In which you play as an attractive but secretly gay man",
            "who has to ward off girls by squeezing farts out of his cat.",
            "",
            "Anything by DalsaZa Games should be lumped into the 'avoid' category. This is important, because",
            "they have a lot of 'games' up in there.",
            "",
            "I have so many bones to pick with this game.  Giggity",
            "",
            "I blame DalsaZa Games for the overall state of XBLIG and the poor sales of every hard-working",
            "developer who put all their effort into making a good game.",
            "",
            "When will you learn that you'll never be funny?",
            "",
            "DalsaZa Games is ruining indie games with shovel-ware and Apps, that their 'games' have no use",
            "outside of novelty.",
            "",
            "I wish indie games had a dictator who could just fail all of DalsaZa Games for not meeting my own",
            "personal standards.",
            "",
            "When will I see a sequel to Murder on Snake Road?  It's the worst game ever made.",
            "",
            "This list is exactly why DalsaZa Games won't win any REAL awards or accolades.",
            "",
            "We all must STOP talking about these spammers.  Any attention, even bad, help them to survive.  So",
            "let's talk only of the good games, or at least the ones who can really be called as 'games'.",
            "",
            "I'm like a hero of indie games and I will spend all my time making your life difficult because I personally",
            "don't like you guys at DalsaZa Games.",
            "",
            "Don't like you guys at DalsaZa Games.",
            "",
            "Sad part is that DalsaZa Games pride themselves on bad indie games. And because people buy their",
            "games because they are bad, they continue to make more bad games.",
            "",
            "DalsaZa Games is taking a break from trying to figure out who fornicated with whom and wants you",
            "to start smashing faces with One Finger Death Punch.",
            "",
            "For a dollar you would expect a less than perfect video game, but 'No Luca No' isn't even worth",
            "anything! All you do is use your right thumb-stick to push a cat away from cereal, and that's all. The",
            "game is very repetitive, very boring and very very awful.  Don't waste any money on this garbage.",
            "",
            "They put out crappy games as often as they can, with a few spurts of half decent games. One of their",
            "games is literally called 'Virtual money plant'.",
            "",
            "Wow, DalsaZa Games is just a joke.",
            "",
            "My god, the game I made in grade 10 computers using Turing was better than this!",
            "",
            "I made the same mistake of painting the Xbox Live Indie Game scene with the broad brush",
            "from developers like DalsaZa Games.",
            "",
            "These guys at DalsaZa say they have no experience in making games after releasing 30. Very funny",
            "but one day, they'll need to find another excuse.",
            "",
            "This game was horrible.",
            "",
            "The world will end if DalsaZa ever wins a real award.",
            "",
            "A drinking game?  I don't even think booze would save this one.",
            "",
            "I wasted a dollar on this.  I must be crazy.",
            "",
            "I review games, but I'll never review a DalsaZa Game because it's a waste of time.",
            "",
            "What the hell is wrong with you? Are you guys that self-centered that you don't care who",
            "you hurt as long as you have your laughs?",
            "",
            "Do you think this awards and accolades section will make me like you more?  No, I hate you more.",
            "",
            "I think your games are complete rubbish, don't tell anyone I said that though.",
            "",
            "I feel bad for anyone who wasted their time downloading this demo.",
            "",
            "I spend my time failing DalsaZa's games in peer review because I'm making the world a better place.",
            "Like a super hero.",
            "",
            "I've played a few of your games, and found them all to be unmitigated pieces of garbage.",
            "",
            "You will never win an award, that's the real funny part about all this.",
            "",
            "DalsaZa Games are scam artists.",
            "",
            "This section just shows us how childish you real are.  It's amazing that a 10 year old can even make a",
            "game.  Bravo!",
            "",
            "You guys act like kids, spam the marketplace with stuff you know to be worthless or intentionally",
            "unentertaining, and worst of all, drown out other people's hard work just for laughs.  Shame on you.",
            ""
        };

        #region Settings
        /// <summary>
        /// Number of Load calls that only count down before the blocking bulk load. This lets Draw
        /// put the upsell image on screen before the long load starts.
        /// </summary>
        int Load_Wait = 3;

        // How long fade-outs last in game time frames.
        // 15 = 1/4 of a second

        int Fade_Speed = 15;

        /// <summary>
        /// When true, the title screen shows "PRESS START" and polls all four pads. When false, it
        /// shows the menu and reads only Primary_Pad.
        /// </summary>
        bool Press_Start = true;

        /// <summary>
        /// The position of each item is the index that Title_Nav's A branches switch on. The last
        /// item is drawn and reachable only in trial mode. Draw_Main_Menu finds the "Music" item by
        /// its text to add "(on)" or "(off)", so renaming it changes that label.
        /// </summary>
        string[] Menu_Items = new string[]
        {
            "Play",
            "Music",
            "See ALL our Games!",
            "Awards and Accolades",
            "Unlock Full Game"
        };

        Color Text_Color = Color.White;

        /// <summary>
        /// Kept in step with Volume: true means the Music category is at volume 1.
        /// </summary>
        bool Music_Is_On = true;

        /// <summary>
        /// Each three-image set is picked by level: levels 0, 3 and 6 use index 0, levels 1, 4 and
        /// 7 use index 1, and levels 2, 5 and 8 use index 2.
        /// </summary>
        Texture2D[] image_candy = new Texture2D[3];
        Texture2D[] image_kid = new Texture2D[3];
        Texture2D[] image_woman = new Texture2D[3];

        /// <summary>
        /// Both objects are replaced in Init_Level, so blink, look and mouth state starts fresh on
        /// every level.
        /// </summary>
        KidFace Kid = new KidFace();
        woman Woman = new woman();

        Texture2D
            image_kid_blink,
            image_kid_eyes,
            image_kid_close,
            image_kid_open,
            image_woman_blink,
            image_woman_eyes_angry,
            image_woman_eyes,
            image_woman_close,
            image_woman_open,
            image_big_a,
            image_pupil,
            image_good_things;
        #endregion Settings

        /// <summary>
        /// Fade counts frames into a fade, from 0 up to Fade_Speed, and sets the overlay opacity.
        /// Fade_Target is Fade_Speed while darkening and 0 otherwise. When both are 0 the screen is
        /// idle, and only then does Update run navigation.
        /// </summary>
        int Fade = 0;
        int Fade_Target = 0;
        /// <summary>
        /// Never reset, so the splash sound and the timed move to the title happen only once per
        /// run.
        /// </summary>
        int Splash_Counter = 0;
        int Menu_Selection = 0;
        int Pause_Counter = 0;
        /// <summary>
        /// -1 on the title screen; Init_Level increments it to 0 through 8 as each level starts.
        /// </summary>
        int Level = 0;
        /// <summary>
        /// Beg_Count counts accepted A presses in this level. Snap counts down to the next mother
        /// "snap" clip. Win_Level is the Beg_Count that ends the level.
        /// </summary>
        int Beg_Count = 0;
        int Snap = 0;
        int Win_Level = 0;

        /// <summary>
        /// Pulse is a phase in radians that moves the menu pointer and the "PRESS START" scale
        /// through Math.Sin. Coin is the coin's rotation in degrees, advanced only on the splash
        /// and carousel screens.
        /// </summary>
        float Pulse = 0;
        float Coin = 0;

        /// <summary>
        /// Vertical scroll offset of the Awards list. It is kept between 0 (top) and a negative
        /// limit.
        /// </summary>
        float Award_Y = 0;

        /// <summary>
        /// Set when Back or B leaves the menu. It stays set until every pad's Back is released, so
        /// the same Back press cannot also trigger Exit on the press-start screen.
        /// </summary>
        bool Back_Pressed = false;

        /// <summary>
        /// Win marks that the win clip has been started for this level. Play_Ding makes the ding
        /// play once before the win screen accepts input.
        /// </summary>
        bool Win = false;
        bool Play_Ding = false;
        /// <summary>
        /// Starts true. Init_Game clears it if the game starts in trial, and Check_Trial_Mode sets
        /// it again once the trial ends.
        /// </summary>
        bool I_Bought_The_Game = true;
        /// <summary>
        /// Play sets mediaPlayerLoading, and Play_Nav moves it to mediaPlayerIsPlaying once
        /// MediaPlayer reports Playing. The gap between the two covers the frames before playback
        /// is reported, so no check mistakes a clip that has not started for one that has ended.
        /// </summary>
        bool mediaPlayerLoading = false;
        bool mediaPlayerIsPlaying = false;

        /// <summary>
        /// Index of the pad that pressed Start on the title screen. Every later screen reads only
        /// this pad.
        /// </summary>
        int Primary_Pad = 0;

        /// <summary>
        /// The array sizes must match the numbered content files, because Load builds names "boy
        /// (1)" through "boy (92)" and "snap (1)"/"win (1)" through "(5)" from these lengths.
        /// </summary>
        Song[] clipBoy = new Song[92];
        Song[] clipMomSnap = new Song[5];
        Song[] clipMomWin = new Song[5];

        /// <summary>
        /// Refilled from MediaPlayer on every Play frame. Woman_Move and Kid_Move sum its
        /// Frequencies to size the speaking mouth.
        /// </summary>
        VisualizationData Vis = new VisualizationData();


        /// <summary>
        /// Sets the back buffer size and content root. The added GamerServicesComponent is what
        /// lets Guide and SignedInGamer, used for trial checks, message boxes and the marketplace,
        /// work at all.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Builds the XACT engine, wave bank and sound bank used for all cues, and fetches the
            // "Music" category used by the menu toggle.
            MyAudioEngine = new AudioEngine("Content\\audio.xgs");
            MyWaveBank = new WaveBank(MyAudioEngine, "Content\\Wave Bank.xwb");
            MySoundBank = new SoundBank(MyAudioEngine, "Content\\Sound Bank.xsb");
            Volume = MyAudioEngine.GetCategory("Music");
            // Fetching the "title" cue here means Init_Title always has a cue to stop, even on its
            // first call.
            Music = MySoundBank.GetCue("title");

            // With repeat off, each voice clip plays once and MediaPlayer then leaves the Playing
            // state. The media flags in Play_Nav need that to detect the end of a clip.
            MediaPlayer.IsRepeating = false;

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Only the fonts and the upsell image load here, so the first Draw has something to
            // show. All other assets are loaded later by Load.
            Font = Content.Load<SpriteFont>("Font");
            Font2 = Content.Load<SpriteFont>("Font2");

            image_upsell = Content.Load<Texture2D>("upsell");
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Runs before navigation so a request made by Error_Call in the previous frame opens
            // its box now, and a finished box is handled before input resumes.
            if (Error.Show)
                Error_Show();
            
            // Skips all state handlers while one of this game's message boxes is pending or open,
            // or any Guide overlay is visible, so pad input cannot act underneath it.
            if (!Error.Show && !Guide.IsVisible)
            {
                #region Navigation
                // Navigation runs only when no fade is in progress. Any FadeTo call therefore
                // blocks input until the fade-in back from black has finished.
                if (Fade == 0 && Fade_Target == 0)
                {
                    if (State == state.Load)
                        Load();
                    else if (State == state.Splash)
                        Splash_Nav();
                    else if (State == state.Title)
                        Title_Nav();
                    else if (State == state.MIROVIA)
                        MIROVIA_Nav();
                    else if (State == state.Awards)
                        Awards_Nav();
                    else if (State == state.Beat)
                        Beat_Nav();
                    else
                        Play_Nav();

                    // Runs once per idle frame after the state handler, so a purchase made during
                    // that frame is seen before the next menu draw.
                    Check_Trial_Mode();
                }
                #endregion Navigation
            }

            // Advances one degree per frame and wraps at 360, a full coin turn every 360 frames,
            // only while the screen shows the coin.
            if (State == state.Splash || State == state.MIROVIA)
            {
                Coin++;
                if (Coin == 360)
                    Coin = 0;
            }

            // Must be the last input step of the frame, so the next frame's edge checks compare
            // against what this frame read.
            Old_Control = Control;

            // XACT only moves cues forward when the engine is updated, so cue playback depends on
            // this call every frame.
            MyAudioEngine.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            #region Drawing
            // Before Load finishes, only the upsell image is drawn, because the textures used by
            // the other screens are not loaded yet.
            if (State == state.Load)
                spriteBatch.Draw(image_upsell, Vector2.Zero, Color.White);
            else if (State == state.Title)
                Title_Draw();
            else if (State == state.Splash)
                Splash_Draw();
            else if (State == state.MIROVIA)
                MIROVIA_Draw();
            else if (State == state.Awards)
                Awards_Draw();
            else if (State == state.Beat)
                Beat_Draw();
            else
                Play_Draw();

            // Fading
            FadeScreen();
            // The stretched box texture is tinted black with opacity Fade/Fade_Speed. With
            // Fade_Speed 15, Fade 6 gives 40% black and Fade 15 gives full black, when the state
            // swap happens.
            if (Fade > 0)
            {
                spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0) * MathHelper.Lerp(0, 1, (float)Fade / Fade_Speed));
                // MIROVIA_Init loads every cover in the frame where Fade reaches 15. Showing
                // "LOADING" from Fade 14 keeps text on screen over that pause, and it stays on the
                // first frames of the fade back because TargetState still names the carousel.
                if (Fade >= 14 && TargetState == state.MIROVIA)
                    spriteBatch.DrawString(Font, "LOADING", new Vector2(1280 / 2, 720 / 2), Color.White, 0, new Vector2(Font.MeasureString("LOADING").X / 2, Font.MeasureString("0").Y / 2), 1f, SpriteEffects.None, 0);
            }
            #endregion Drawing

            spriteBatch.End();

            base.Draw(gameTime);
        }

        void Load()
        {
            // Called once per idle Update while State is Load. With Load_Wait 3, the first three
            // calls only count down and the fourth does the loading.
            if (Load_Wait > 0)
                Load_Wait--;
            else
            {
                // A blocking bulk load of every texture and voice clip the later screens use. It
                // runs in a single frame, so that frame takes as long as the whole load.
                image_title = Content.Load<Texture2D>("title");
                image_box = Content.Load<Texture2D>("box");
                image_control_a = Content.Load<Texture2D>("control_a");
                image_control_b = Content.Load<Texture2D>("control_b");
                image_control_x = Content.Load<Texture2D>("control_x");
                image_control_y = Content.Load<Texture2D>("control_y");
                image_control_back = Content.Load<Texture2D>("back");
                image_control_left_stick = Content.Load<Texture2D>("left_stick");
                image_menu_pointer = Content.Load<Texture2D>("menu_pointer");

                image_mirovia_bar = Content.Load<Texture2D>("MIROVIA/mirovia_bar");
                image_mirovia_back = Content.Load<Texture2D>("MIROVIA/mirovia_back");
                image_mirovia_arrow = Content.Load<Texture2D>("MIROVIA/mirovia_arrow");
                image_mirovia_controls = Content.Load<Texture2D>("MIROVIA/mirovia_controls");
                image_mirovia_coin = Content.Load<Texture2D>("MIROVIA/mirovia_coin");
                image_mirovia_logo = Content.Load<Texture2D>("MIROVIA/mirovia_logo");
                image_good_things = Content.Load<Texture2D>("good_things");
                image_pupil = Content.Load<Texture2D>("gfx/pupil");

                image_big_a = Content.Load<Texture2D>("big_a");
                image_kid_blink = Content.Load<Texture2D>("gfx/Kid Blink");
                image_kid_close = Content.Load<Texture2D>("gfx/Kid Close");
                image_kid_eyes = Content.Load<Texture2D>("gfx/Kid Eyes");
                image_kid_open = Content.Load<Texture2D>("gfx/Kid Open");
                image_woman_blink = Content.Load<Texture2D>("gfx/Woman Blink");
                image_woman_eyes_angry = Content.Load<Texture2D>("gfx/Woman Eyes Angry");
                image_woman_eyes = Content.Load<Texture2D>("gfx/Woman Eyes");
                image_woman_close = Content.Load<Texture2D>("gfx/Woman Close");
                image_woman_open = Content.Load<Texture2D>("gfx/Woman Open");
                // Builds names such as "gfx/Candy1" through "gfx/Candy3"; the same pattern loads
                // the three kid and woman images.
                for (int i = 0; i < 3; i++)
                {
                    image_candy[i] = Content.Load<Texture2D>("gfx/Candy" + (i + 1).ToString());
                    image_kid[i] = Content.Load<Texture2D>("gfx/Kid" + (i + 1).ToString());
                    image_woman[i] = Content.Load<Texture2D>("gfx/Woman" + (i + 1).ToString());
                }
                // Each voice clip is loaded as a Song so it plays through MediaPlayer, which
                // supplies the visualization data that moves the mouths.
                for (int i = 0; i < clipBoy.Length; i++)
                {
                    clipBoy[i] = Content.Load<Song>("vo/boy/boy (" + (i + 1).ToString() + ")");
                }
                for (int i = 0; i < clipMomSnap.Length; i++)
                {
                    clipMomSnap[i] = Content.Load<Song>("vo/mom/snap/snap (" + (i + 1).ToString() + ")");
                    clipMomWin[i] = Content.Load<Song>("vo/mom/win/win (" + (i + 1).ToString() + ")");
                }

                // After FadeTo, Fade_Target is non-zero, so Update stops calling Load and this
                // branch runs only once.
                Init_Game();
                FadeTo(state.Splash);
            }
        }

        void Init_Game()
        {
            // Records that the run began in trial mode, so Check_Trial_Mode can notice when the
            // trial later ends.
            if (Guide.IsTrialMode)
                I_Bought_The_Game = false;

            Guide.NotificationPosition = NotificationPosition.BottomCenter;
        }

        void Init_Title()
        {
            // Stops whatever cue is playing and starts a fresh "title" cue, so returning from play
            // swaps the music back.
            Music.Stop(AudioStopOptions.Immediate);
            Music = MySoundBank.GetCue("title");
            Music.Play();

            Menu_Selection = 0;
            State = state.Title;
            // Set to -1 so the next Init_Level's increment starts play at level 0.
            Level = -1;
        }

        void Init_Level()
        {
            // Advances to the next level and resets the per-level counters. FadeScreen calls it
            // every time State becomes Play, both from the menu and after each win.
            Level++;

            Win = false;

            Play_Ding = false;

            Kid = new KidFace();
            Woman = new woman();

            Beg_Count = 0;

            // Snap is decremented per accepted beg. Level 0 starts at 5, so its first snap clip
            // comes after 5 presses. Later levels start at 10, and Woman_Move resets it to 10
            // after each snap.
            Snap = 10;

            if (Level == 0)
            {
                // The target doubles each level, 10 × 2^Level: level 0 needs 10 begs, level 3
                // needs 80 and level 8 needs 2560. Any other Level keeps the previous Win_Level.
                Win_Level = 10;
                Snap = 5;
            }
            if (Level == 1) Win_Level = 20;
            if (Level == 2) Win_Level = 40;
            if (Level == 3) Win_Level = 80;
            if (Level == 4) Win_Level = 160;
            if (Level == 5) Win_Level = 320;
            if (Level == 6) Win_Level = 640;
            if (Level == 7) Win_Level = 1280;
            if (Level == 8) Win_Level = 2560;
        }

        void Splash_Nav()
        {
            // Plays the splash cue on the first frame. On frame 120 it starts the fade to the
            // title, about two seconds at 60 frames per second.
            Splash_Counter++;

            if (Splash_Counter == 1)
                MySoundBank.PlayCue("dalsaza");

            if (Splash_Counter == 120)
                FadeTo(state.Title);
        }

        void Splash_Draw()
        {
            // The coin spins about its own center under the still logo; both are centered on the
            // screen.
            spriteBatch.Draw(image_mirovia_coin, new Vector2(1280 / 2, 720 / 2), null, Color.White, MathHelper.ToRadians(Coin), new Vector2(image_mirovia_coin.Width / 2, image_mirovia_coin.Height / 2), 1f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_logo, new Vector2(1280 / 2, 720 / 2), null, Color.White, 0, new Vector2(image_mirovia_logo.Width / 2, image_mirovia_logo.Height / 2), 1f, SpriteEffects.None, 0);
        }

        void Title_Nav()
        {
            // Press-start mode: any of the four pads can claim the game by pressing Start.
            if (Press_Start)
            {
                // Clears the latch only when Back is up on all four pads, so a Back that is still
                // held after leaving the menu is ignored.
                if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Released &&
                GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Released &&
                GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Released &&
                GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Released)
                    Back_Pressed = false;

                // continue button
                if (!Back_Pressed)
                {
                    // Pads are checked from 0 to 3, and the first pad pressing Start becomes
                    // Primary_Pad. Control is set per pad here, so after the loop Old_Control
                    // holds the last pad checked.
                    for (int n = 0; n < 4; n++)
                    {
                        Control = GamePad.GetState((PlayerIndex)n);

                        if (Control.Buttons.Start == ButtonState.Pressed)
                        {
                            Menu_Selection = 0;

                            Press_Start = false;
                            Primary_Pad = n;
                            MySoundBank.PlayCue("click");
                            break;
                        }

                        // Any pad pressing Back here closes the game, unless the latch is still
                        // set from leaving the menu.
                        if (Control.Buttons.Back == ButtonState.Pressed && !Back_Pressed)
                            Exit();
                    }
                }
            }
            else
            {
                // Menu mode reads only the pad that pressed Start.
                Control = GamePad.GetState((PlayerIndex)Primary_Pad);

                if (Control.DPad.Down == ButtonState.Pressed || Control.ThumbSticks.Left.Y < 0)
                {
                    // A step is taken only on a fresh input: the D-pad must have been up and the
                    // stick exactly centred in the previous frame. Holding the stick therefore
                    // moves one row until it returns to centre.
                    if (Old_Control.DPad.Down == ButtonState.Released && Old_Control.ThumbSticks.Left.Y == 0)
                    {
                        Menu_Selection++;
                        // The visible row count is 5 in trial mode and 4 otherwise, which hides
                        // "Unlock Full Game". For example, with the full game at row 3, pressing
                        // down gives 4, which equals Length-1 and wraps to 0.
                        if ((Guide.IsTrialMode && Menu_Selection == Menu_Items.Length) || (!Guide.IsTrialMode && Menu_Selection == Menu_Items.Length - 1))
                            Menu_Selection = 0;
                        MySoundBank.PlayCue("nav");
                    }
                }
                else if (Control.DPad.Up == ButtonState.Pressed || Control.ThumbSticks.Left.Y > 0)
                {
                    if (Old_Control.DPad.Up == ButtonState.Released && Old_Control.ThumbSticks.Left.Y == 0)
                    {
                        Menu_Selection--;
                        // Moving up from row 0 wraps to the last visible row: 4 in trial mode, 3
                        // with the full game.
                        if (Menu_Selection == -1)
                        {
                            if (Guide.IsTrialMode)
                                Menu_Selection = Menu_Items.Length - 1;
                            else
                                Menu_Selection = Menu_Items.Length - 2;
                        }
                        MySoundBank.PlayCue("nav");
                    }
                }
                else if (Control.Buttons.A == ButtonState.Pressed)
                {
                    if (Old_Control.Buttons.A == ButtonState.Released)
                    {
                        // Each index acts on the item at the same position in Menu_Items, so
                        // reordering that array changes what each row does.
                        if (Menu_Selection == 0)
                        {
                            FadeTo(state.Play);
                            Music.Stop(AudioStopOptions.Immediate);
                            Music = MySoundBank.GetCue("music");
                            Music.Play();
                        }
                        else if (Menu_Selection == 1)
                        {
                            // Only the volume of the XACT Music category changes. The cue keeps
                            // playing at volume 0, so switching music back on resumes at once.
                            if (Music_Is_On)
                            {
                                Music_Is_On = false;
                                Volume.SetVolume(0);
                            }
                            else
                            {
                                Music_Is_On = true;
                                Volume.SetVolume(1);
                            }
                        }
                        else if (Menu_Selection == 2)
                        {
                            FadeTo(state.MIROVIA);
                        }
                        else if (Menu_Selection == 3)
                        {
                            FadeTo(state.Awards);
                        }
                        else if (Menu_Selection == 4)
                        {
                            // The marketplace opens only for a profile on Primary_Pad that is
                            // signed in, signed in to LIVE and allowed to buy content. Otherwise
                            // Error_Call queues the explanatory message box for that pad.
                            if (SignedInGamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null &&
                                SignedInGamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive &&
                                    SignedInGamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                            {
                                Menu_Selection = 0;
                                MySoundBank.PlayCue("click");
                                Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                            }
                            else
                                Error_Call((PlayerIndex)Primary_Pad, "MESSAGE FOR PLAYER " + (Primary_Pad + 1).ToString(), "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.", new List<string>() { "Ok" }, MessageBoxIcon.Alert);
                        }

                        // Plays for every fresh A press on the menu, whichever item was chosen.
                        MySoundBank.PlayCue("click");
                    }
                }

                // A fresh Back or B returns to press-start mode and sets the latch, so the same
                // press does not also reach the Exit check there.
                if (Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released || Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released)
                {
                    Press_Start = true;
                    MySoundBank.PlayCue("click");
                    Back_Pressed = true;
                }
            }

            // Grows 0.1 radian per frame for the sine wobble and wraps at 360.
            Pulse += 0.1f;
            if (Pulse >= 360)
                Pulse -= 360;
        }

        void Title_Draw()
        {
            spriteBatch.Draw(image_title, Vector2.Zero, Color.White);

            // The text scale is 0.75 + sin(Pulse)/20, so it pulses between 0.70 and 0.80 around a
            // centre at x = 1280-64-384 = 832.
            if(Press_Start)
                spriteBatch.DrawString(Font, "PRESS START", new Vector2(1280 - 64 - 384, 276), Color.Black, 0, new Vector2(Font.MeasureString("PRESS START").X / 2, Font.MeasureString("0").Y / 2), 0.75f + (float)Math.Sin(Pulse) / 20, SpriteEffects.None, 0);
            else
                Draw_Main_Menu();

            // The Back icon ends at x = 1152, and its label is right-aligned 5 pixels to its left
            // at scale 0.75. The label says EXIT on the press-start screen and NEW PROFILE on the
            // menu.
            spriteBatch.Draw(image_control_back, new Vector2(1152 - image_control_back.Width, 648 - image_control_back.Height / 2), null, Color.White, 0f, new Vector2(0, image_control_back.Height / 2), 1f, SpriteEffects.None, 0);
            if(Press_Start)
                spriteBatch.DrawString(Font, "EXIT", new Vector2(1152 - image_control_back.Width - 5 - Font.MeasureString("EXIT").X * 0.75f, 648 - image_control_back.Height / 2 + 2), Color.Black, 0f, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
            else
                spriteBatch.DrawString(Font, "NEW PROFILE", new Vector2(1152 - image_control_back.Width - 5 - Font.MeasureString("NEW PROFILE").X * 0.75f, 648 - image_control_back.Height / 2 + 2), Color.Black, 0f, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);
        }

        void MIROVIA_Init()
        {
            // ContentManager returns the cached instance for a name it has already loaded, so
            // reloading these three textures returns the same objects Load stored.
            image_mirovia_back = Content.Load<Texture2D>("MIROVIA/mirovia_back");
            image_mirovia_controls = Content.Load<Texture2D>("MIROVIA/mirovia_controls");
            image_mirovia_arrow = Content.Load<Texture2D>("MIROVIA/mirovia_arrow");

            for (int i = 0; i < image_covers.Length; i++)
                    image_covers[i] = Content.Load<Texture2D>("MIROVIA/cover (" + (i).ToString() + ")");

            // The carousel opens on the middle cover, index 31 of 62. Width is the thumbnail
            // spacing, 1152/62 = 18 pixels by integer division.
            MIROVIA.Image = image_covers.Length / 2;
            MIROVIA.Width = 1152 / image_covers.Length;
            MIROVIA.Scale = MIROVIA.Width / 1280;
        }

        void MIROVIA_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);

            #region Nav
            // While a slide runs, Move_Duration falls by the step size each frame and Move_Amount
            // builds up the offset in the direction of Move_Speed.
            if (MIROVIA.Move_Duration > 0)
            {
                MIROVIA.Move_Duration -= Math.Abs(MIROVIA.Move_Speed);
                MIROVIA.Move_Amount += MIROVIA.Move_Speed;

                // The index changes only when Move_Duration lands exactly on 0, so Duration_Max
                // must be a multiple of both Speed_Dpad and Speed_LS. A negative speed moves to
                // the next cover and a positive one to the previous, with both ends wrapping.
                if (MIROVIA.Move_Duration == 0)
                {
                    if (MIROVIA.Move_Speed < 0)
                    {
                        MIROVIA.Image++;
                        if (MIROVIA.Image > image_covers.Length - 1)
                            MIROVIA.Image = 0;
                    }
                    else
                    {
                        MIROVIA.Image--;
                        if (MIROVIA.Image < 0)
                            MIROVIA.Image = image_covers.Length - 1;
                    }

                    MIROVIA.Move_Amount = 0;
                }
            }
            else
                MIROVIA.Move_Amount = 0;

            // D-pad Left gives a positive speed, so covers slide right and the previous cover
            // comes in. A held button starts a new slide each time the last one ends, which
            // scrolls continuously. Slides start only when idle and fully unzoomed.
            if (Control.DPad.Left == ButtonState.Pressed)
            {
                if (MIROVIA.Zoom_Timer == 0 && MIROVIA.Move_Duration == 0)
                {
                    MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                    MIROVIA.Move_Speed = MIROVIA.Speed_Dpad;
                    MIROVIA.Move_Amount = 0;
                    MySoundBank.PlayCue("nav");
                }
            }
            else if (Control.DPad.Right == ButtonState.Pressed)
            {
                if (MIROVIA.Zoom_Timer == 0 && MIROVIA.Move_Duration == 0)
                {
                    MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                    MIROVIA.Move_Speed = -MIROVIA.Speed_Dpad;
                    MIROVIA.Move_Amount = 0;
                    MySoundBank.PlayCue("nav");
                }
            }
            else if (Control.ThumbSticks.Left.X != 0)
            {
                // The stick works like the D-pad but uses Speed_LS. The D-pad is checked first, so
                // it wins when both are used.
                if (MIROVIA.Zoom_Timer == 0 && MIROVIA.Move_Duration == 0)
                {
                    if (Control.ThumbSticks.Left.X < 0)
                    {
                        MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                        MIROVIA.Move_Speed = MIROVIA.Speed_LS;
                        MIROVIA.Move_Amount = 0;
                        MySoundBank.PlayCue("nav");
                    }
                    if (Control.ThumbSticks.Left.X > 0)
                    {
                        MIROVIA.Move_Duration = MIROVIA.Duration_Max;
                        MIROVIA.Move_Speed = -MIROVIA.Speed_LS;
                        MIROVIA.Move_Amount = 0;
                        MySoundBank.PlayCue("nav");
                    }
                }
            }
            else if (Control.Buttons.Back == ButtonState.Pressed)
            {
                // Back first closes a zoomed cover. Leaving to the title needs the zoom fully
                // shrunk (Zoom_Timer 0), so a press during the zoom-out animation only plays the
                // click.
                if (Old_Control.Buttons.Back == ButtonState.Released)
                {
                    if (MIROVIA.Move_Duration == 0 && MIROVIA.Is_Zoomed)
                        MIROVIA.Is_Zoomed = false;
                    else
                    {
                        if (MIROVIA.Zoom_Timer == 0)
                            FadeTo(state.Title);
                    }
                    MySoundBank.PlayCue("click");
                }
            }
            else if (Control.Buttons.A == ButtonState.Pressed)
            {
                // A toggles the zoom, but only between slides. Turning the zoom on starts its
                // timer from 0.
                if (MIROVIA.Move_Duration == 0 && Old_Control.Buttons.A == ButtonState.Released)
                {
                    if (!MIROVIA.Is_Zoomed)
                    {
                        MIROVIA.Is_Zoomed = true;
                        MIROVIA.Zoom_Timer = 0;
                    }
                    else
                        MIROVIA.Is_Zoomed = false;

                    MySoundBank.PlayCue("click");
                }
            }
            else if (Control.Buttons.B == ButtonState.Pressed)
            {
                if (Old_Control.Buttons.B == ButtonState.Released)
                {
                    if (MIROVIA.Move_Duration == 0 && MIROVIA.Is_Zoomed)
                        MIROVIA.Is_Zoomed = false;
                    else
                    {
                        if (MIROVIA.Zoom_Timer == 0)
                            FadeTo(state.Title);
                    }
                    MySoundBank.PlayCue("click");
                }
            }
            #endregion Nav

            #region Zoom
            // Zoom_Timer counts up to Zoom_Timer_Max while zoomed and back down to 0 afterwards.
            // Navigation waits for 0, so the shrink animation always finishes before the next
            // slide.
            if (MIROVIA.Is_Zoomed)
            {
                if (MIROVIA.Zoom_Timer < MIROVIA.Zoom_Timer_Max)
                    MIROVIA.Zoom_Timer++;
            }
            else
            {
                if (MIROVIA.Zoom_Timer > 0)
                    MIROVIA.Zoom_Timer--;
            }
            #endregion Zoom
        }

        void MIROVIA_Draw()
        {
            // Middle is the y of the large carousel row and YAxis the y of the thumbnail strip.
            int Middle = 300;
            int YAxis = 154;

            spriteBatch.Draw(image_mirovia_back, Vector2.Zero, new Color(255, 255, 255, 255));
            spriteBatch.Draw(image_mirovia_coin, new Vector2(1280 / 2, 467), null, Color.White, MathHelper.ToRadians(Coin), new Vector2(image_mirovia_coin.Width / 2, image_mirovia_coin.Height / 2), 1f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_logo, new Vector2(1280 / 2, 467), null, Color.White, 0, new Vector2(image_mirovia_logo.Width / 2, image_mirovia_logo.Height / 2), 1f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_bar, new Vector2(1280 / 2 - image_mirovia_bar.Width / 2, 72), Color.White);
            spriteBatch.DrawString(Font, Titles[MIROVIA.Image], new Vector2(1280 / 2, 72 + image_mirovia_bar.Height / 2), Color.White, 0, new Vector2(Font.MeasureString(Titles[MIROVIA.Image]).X / 2, Font.MeasureString("0").Y / 2), 1f, SpriteEffects.None, 0);
            // Cover i is drawn at x = 640 + (i - Image) × Duration_Max + Move_Amount, so
            // Duration_Max also spaces the covers and one full slide moves exactly one slot. Scale
            // is 0.25 minus 0.0001 per pixel from centre; a cover 500 pixels away draws at 0.20.
            for (int i = 0; i < image_covers.Length; i++)
            {
                if (MIROVIA.Move_Duration > 0)
                {
                    // During a slide, the lerp weight Move_Duration/Duration_Max runs from 1 to 0.
                    // The leaving cover therefore shrinks from 0.3 to its distance scale, and the
                    // neighbour on the entry side grows from its distance scale to 0.3.
                    if (i == MIROVIA.Image)
                        spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Middle), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.25f - 0.0001f * Math.Abs(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 1280 / 2), 0.3f, (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
                    else if (MIROVIA.Move_Amount < 0 && i == MIROVIA.Image + 1)
                        spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Middle), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 1280 / 2), (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
                    else if (MIROVIA.Move_Amount > 0 && i == MIROVIA.Image - 1)
                        spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Middle), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 1280 / 2), (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
                    else
                        spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Middle), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), 0.25f - 0.0001f * Math.Abs(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 1280 / 2), SpriteEffects.None, 0);
                }
                else
                    spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Middle), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), 0.25f - 0.0001f * Math.Abs(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 1280 / 2), SpriteEffects.None, 0);
            }

            // Drawn after the loop so the featured cover at 0.3 sits on top of its neighbours.
            // During a slide the incoming cover is drawn on top instead.
            if (MIROVIA.Move_Duration == 0)
                spriteBatch.Draw(image_covers[MIROVIA.Image], new Vector2(1280 / 2, Middle), null, Color.White, 0f, new Vector2(image_covers[MIROVIA.Image].Width / 2, image_covers[MIROVIA.Image].Height / 2), 0.3f, SpriteEffects.None, 0);
            else
            {
                // The incoming cover is the one the slide brings in: the next index for a negative
                // speed and the previous one for a positive speed.
                int i;
                if (MIROVIA.Move_Speed < 0)
                    i = MIROVIA.Image + 1;
                else
                    i = MIROVIA.Image - 1;

                // The incoming cover index wraps the same way as the Image update in MIROVIA_Nav.
                if (i < 0)
                    i = image_covers.Length - 1;
                if (i > image_covers.Length - 1)
                    i = 0;

                spriteBatch.Draw(image_covers[i], new Vector2(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount, Middle), null, Color.White, 0, new Vector2(image_covers[i].Width / 2, image_covers[i].Height / 2), MathHelper.Lerp(0.3f, 0.25f - 0.0001f * Math.Abs(1280 / 2 + i * MIROVIA.Duration_Max - MIROVIA.Image * MIROVIA.Duration_Max + MIROVIA.Move_Amount - 1280 / 2), (float)MIROVIA.Move_Duration / MIROVIA.Duration_Max), SpriteEffects.None, 0);
            }

            // Thumbnails of all covers start at x = 64 and are 18 pixels apart, left-aligned and
            // vertically centred on YAxis.
            for (int i = 0; i < image_covers.Length; i++)
            {
                spriteBatch.Draw(image_covers[i], new Vector2(64 + i * MIROVIA.Width, YAxis), null, Color.White, 0, new Vector2(0, image_covers[i].Height / 2), MIROVIA.Scale, SpriteEffects.None, 0);
            }
            // The green arrow hangs below the thumbnail of the current index, using the size of
            // cover 0 for every thumbnail.
            spriteBatch.Draw(image_mirovia_arrow, new Vector2(64 + image_covers[0].Width / 2 * MIROVIA.Scale + MIROVIA.Image * MIROVIA.Width, YAxis + image_covers[0].Height / 2 * MIROVIA.Scale), null, Color.LightGreen, 0, new Vector2(image_mirovia_arrow.Width / 2, 0), 1, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_controls, new Vector2(1280 / 2, 648 - image_mirovia_controls.Height), null, Color.White, 0, new Vector2(image_mirovia_controls.Width / 2, 0), 1f, SpriteEffects.None, 0);

            spriteBatch.Draw(image_control_back, new Vector2(1152 - image_control_back.Width, 648 - image_control_back.Height / 2), null, Color.White, 0f, new Vector2(0, image_control_back.Height / 2), 1f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Font, "BACK", new Vector2(1152 - image_control_back.Width - 5 - Font.MeasureString("BACK").X * 0.75f, 648 - image_control_back.Height / 2 + 2), Color.White, 0f, new Vector2(0, Font.MeasureString("0").Y / 2), 0.75f, SpriteEffects.None, 0);

            // The zoomed cover moves from the carousel row to the screen centre and grows from 0.3
            // to full size as Zoom_Timer approaches Zoom_Timer_Max.
            if (MIROVIA.Zoom_Timer > 0)
                spriteBatch.Draw(image_covers[MIROVIA.Image], Vector2.Lerp(new Vector2(1280 / 2, Middle), new Vector2(1280 / 2, 720 / 2), MIROVIA.Zoom_Timer / MIROVIA.Zoom_Timer_Max), null, Color.White, 0f, new Vector2(image_covers[MIROVIA.Image].Width / 2, image_covers[MIROVIA.Image].Height / 2), MathHelper.Lerp(0.3f, 1f, MIROVIA.Zoom_Timer / MIROVIA.Zoom_Timer_Max), SpriteEffects.None, 0);
        }

        void Awards_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);

            // Scrolling is enabled only when the rows (28 pixels each) are taller than the
            // 576-pixel viewing area. Pushing the stick up raises Award_Y and moves the text down,
            // showing earlier lines.
            if (Comments.Length * 28 > 576)
            {
                Award_Y += Control.ThumbSticks.Left.Y * 10;
                // The lower bound shows the last row at the bottom of the area. For 30 rows, 28×30
                // = 840, so Award_Y is held between -264 and 0.
                Award_Y = MathHelper.Clamp(Award_Y, -28 * Comments.Length + 576, 0);
            }

            if((Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released) ||
                (Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released))
            {
                FadeTo(state.Title);
                MySoundBank.PlayCue("click");
            }
        }

        void Awards_Draw()
        {
            for (int i = 0; i < Comments.Length; i++)
            {
                // Row i is drawn at y = 72 + 28i + Award_Y, at scale 0.65, and only when that y
                // falls inside the tested range. Rows scrolled above the screen are skipped.
                if (72 + i * 28 + Award_Y > 0 && 72 + i * 28 + Award_Y < 1280)
                    spriteBatch.DrawString(Font, Comments[i], new Vector2(128 + image_control_left_stick.Width / 2 + 15, 72 + i * 28 + Award_Y), Color.White, 0, Vector2.Zero, 0.65f, SpriteEffects.None, 0);
            }

            // The up pointer appears once the list has scrolled. The down pointer appears while
            // the rows still reach past 576 pixels.
            if (Award_Y < 0)
                spriteBatch.Draw(image_menu_pointer, new Vector2(128, 72), null, Color.White, MathHelper.ToRadians(-90), new Vector2(image_menu_pointer.Width / 2, image_menu_pointer.Height / 2), 1f, SpriteEffects.None, 0);
            if (Comments.Length * 28 + Award_Y > 576)
                spriteBatch.Draw(image_menu_pointer, new Vector2(128, 648), null, Color.White, MathHelper.ToRadians(90), new Vector2(image_menu_pointer.Width / 2, image_menu_pointer.Height / 2), 1f, SpriteEffects.None, 0);

            // The stick icon moves opposite to the stick's Y by up to 10 pixels, so it tilts with
            // the player's stick.
            if (Comments.Length * 28 > 576)
                spriteBatch.Draw(image_control_left_stick, new Vector2(128, 360 + Control.ThumbSticks.Left.Y * -10), null, Color.White, 0, new Vector2(image_control_left_stick.Width / 2, image_control_left_stick.Height / 2), 1f, SpriteEffects.None, 0);
        }

        void Beat_Nav()
        {
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);

            // A fresh A on the final screen returns to the title, whose init resets Level to -1.
            if(Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
            {
                MySoundBank.PlayCue("click");
                FadeTo(state.Title);
            }
        }

        void Beat_Draw()
        {
            spriteBatch.Draw(image_mirovia_bar, new Vector2(1280 / 2 - image_mirovia_bar.Width / 2, 720 / 2 - image_mirovia_bar.Height / 2), Color.White);
            spriteBatch.DrawString(Font, "HOLY SHIT!!!     I CAN'T BELIEVE YOU BEAT THIS.     CONGRATULATIONS.", new Vector2(1280 / 2 - Font.MeasureString("HOLY SHIT!!!     I CAN'T BELIEVE YOU BEAT THIS.     CONGRATULATIONS.").X / 2, 720 / 2 - Font.MeasureString("0").Y / 2 + 2), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            spriteBatch.Draw(image_big_a, new Vector2(1280 / 2, 648 - image_big_a.Height / 2), null, Color.White, 0f, new Vector2(image_big_a.Width / 2, image_big_a.Height / 2), 1f, SpriteEffects.None, 0);
        }

        void Play_Nav()
        {
            // Reads only Primary_Pad. Everything below runs once per idle frame while State is
            // Play.
            Control = GamePad.GetState((PlayerIndex)Primary_Pad);

            #region Gamepad disconnected
            // Opens a message box while the pad is unplugged. While it is pending, Update skips
            // this method, and it opens again on the next idle frame if the pad is still gone.
            if (!Control.IsConnected)
                Error_Call((PlayerIndex)Primary_Pad, "GAMEPAD " + (Primary_Pad + 1).ToString() + " DISCONNECTED", "Your Xbox 360 Gamepad has become disconnected!", new List<string>() { "Ok" }, MessageBoxIcon.Alert);
            #endregion Gamepad disconnected

            // Moves a just-started clip from loading to playing once MediaPlayer reports it. When
            // the player stops and nothing is loading, the clip is over. These flags gate begs,
            // snaps, the win and the speaking faces.
            if(MediaPlayer.State == MediaState.Playing && mediaPlayerLoading)
            {
                mediaPlayerLoading = false;
                mediaPlayerIsPlaying = true;
            }
            if (MediaPlayer.State != MediaState.Playing && !mediaPlayerLoading)
                mediaPlayerIsPlaying = false;
            // Fills Vis for this frame, and Woman_Move and Kid_Move read it right after.
            MediaPlayer.GetVisualizationData(Vis);

            // The order matters. Woman_Move checks for a snap or win before Beg can start a new
            // boy clip. A snap due on this frame's press therefore waits, because the boy clip
            // sets mediaPlayerLoading, and plays after that clip ends.
            Woman_Move();
            Beg();
            Kid_Move();

            #region Win
            // The win screen acts only after the win clip has finished.
            if (Win && !mediaPlayerLoading && !mediaPlayerIsPlaying)
            {
                // On the first idle frame after the win clip, only the ding plays. Input is
                // accepted from the next frame on.
                if (Play_Ding)
                {
                    // Trial mode is read every frame. If the purchase finishes from this screen,
                    // the next frame takes the full-game branch and A moves to the next level.
                    if (Guide.IsTrialMode)
                    {
                        if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                        {
                            if (SignedInGamer.SignedInGamers[(PlayerIndex)Primary_Pad] != null &&
                                SignedInGamer.SignedInGamers[(PlayerIndex)Primary_Pad].IsSignedInToLive &&
                                    SignedInGamer.SignedInGamers[(PlayerIndex)Primary_Pad].Privileges.AllowPurchaseContent)
                            {
                                Menu_Selection = 0;
                                MySoundBank.PlayCue("click");
                                Guide.ShowMarketplace((PlayerIndex)Primary_Pad);
                            }
                            else
                                Error_Call((PlayerIndex)Primary_Pad, "MESSAGE FOR PLAYER " + (Primary_Pad + 1).ToString(), "A signed in gamer profile is required to unlock the full game.  A LIVE profile is also required.  There are no profiles currently signed in, or the profile is not signed in to LIVE.", new List<string>() { "Ok" }, MessageBoxIcon.Alert);
                        }

                        if (Control.Buttons.B == ButtonState.Pressed && Old_Control.Buttons.B == ButtonState.Released)
                            FadeTo(state.Title);
                    }
                    else
                    {
                        if (Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
                        {
                            // Level 8 is the last level, so winning it goes to the final screen.
                            // Any other win fades to Play, where Init_Level raises Level.
                            if (Level == 8)
                                FadeTo(state.Beat);
                            else
                                FadeTo(state.Play);
                        }
                    }
                }
                else
                {
                    Play_Ding = true;
                    MySoundBank.PlayCue("ding");
                }
            }
            #endregion Win

            Pause_Counter++;
            if (Pause_Counter > 30)
                Pause_Counter = 0;

            // The title "WARNING" is the key Error_Show uses to treat button index 1, "Return To
            // Title Screen", as a quit. Changing either string breaks that link.
            if (Control.Buttons.Back == ButtonState.Pressed && Old_Control.Buttons.Back == ButtonState.Released)
            {
                Error_Call((PlayerIndex)Primary_Pad, "WARNING", "QUIT GAME?", new List<string>() { "Keep Playing", "Return To Title Screen" }, MessageBoxIcon.Warning);
                MySoundBank.PlayCue("click");
            }
        }

        void Play_Draw()
        {
            // The background cycles with Level in steps of three: levels 0, 3 and 6 use candy 0,
            // and so on.
            if (Level == 0 || Level == 3 || Level == 6)
                spriteBatch.Draw(image_candy[0], Vector2.Zero, Color.White);
            if (Level == 1 || Level == 4 || Level == 7)
                spriteBatch.Draw(image_candy[1], Vector2.Zero, Color.White);
            if (Level == 2 || Level == 5 || Level == 8)
                spriteBatch.Draw(image_candy[2], Vector2.Zero, Color.White);


            Woman_Draw();
            Kid_Draw();

            // Both bar draws use the bar's right edge as the origin at scale 0.75. The second draw
            // darkens the first with 50% black.
            spriteBatch.Draw(image_mirovia_bar, new Vector2(1700, 93), null, Color.White, 0, new Vector2(image_mirovia_bar.Width, image_mirovia_bar.Height / 2), 0.75f, SpriteEffects.None, 0);
            spriteBatch.Draw(image_mirovia_bar, new Vector2(1700, 93), null, Color.Black * 0.5f, 0, new Vector2(image_mirovia_bar.Width, image_mirovia_bar.Height / 2), 0.75f, SpriteEffects.None, 0);

            // Labels are right-aligned to x = 1152: white for levels 0–2, yellow for 3–5 and red
            // for 6–8.
            if (Level == 0)
                spriteBatch.DrawString(Font, "Beginner Level 1", new Vector2(1152 - Font.MeasureString("Beginner Level 1").X, 72), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            if (Level == 1)
                spriteBatch.DrawString(Font, "Beginner Level 2", new Vector2(1152 - Font.MeasureString("Beginner Level 2").X, 72), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            if (Level == 2)
                spriteBatch.DrawString(Font, "Beginner Level 3", new Vector2(1152 - Font.MeasureString("Beginner Level 3").X, 72), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            if (Level == 3)
                spriteBatch.DrawString(Font, "Intermediate Level 1", new Vector2(1152 - Font.MeasureString("Intermediate Level 1").X, 72), Color.Yellow, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            if (Level == 4)
                spriteBatch.DrawString(Font, "Intermediate Level 2", new Vector2(1152 - Font.MeasureString("Intermediate Level 2").X, 72), Color.Yellow, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            if (Level == 5)
                spriteBatch.DrawString(Font, "Intermediate Level 3", new Vector2(1152 - Font.MeasureString("Intermediate Level 3").X, 72), Color.Yellow, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            if (Level == 6)
                spriteBatch.DrawString(Font, "Advanced Level 1", new Vector2(1152 - Font.MeasureString("Advanced Level 1").X, 72), Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            if (Level == 7)
                spriteBatch.DrawString(Font, "Advanced Level 2", new Vector2(1152 - Font.MeasureString("Advanced Level 2").X, 72), Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            if (Level == 8)
                spriteBatch.DrawString(Font, "Advanced Level 3", new Vector2(1152 - Font.MeasureString("Advanced Level 3").X, 72), Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, 0);

            // The big A prompt is dimmed with 75% black while a clip is loading or playing, the
            // same conditions under which Beg ignores A.
            if (!Win)
            {
                spriteBatch.Draw(image_big_a, new Vector2(1280 / 2, 648 - image_big_a.Height / 2), null, Color.White, 0f, new Vector2(image_big_a.Width / 2, image_big_a.Height / 2), 1f, SpriteEffects.None, 0);
                if (MediaPlayer.State == MediaState.Playing || mediaPlayerLoading || mediaPlayerIsPlaying)
                    spriteBatch.Draw(image_big_a, new Vector2(1280 / 2, 648 - image_big_a.Height / 2), null, Color.Black * 0.75f, 0f, new Vector2(image_big_a.Width / 2, image_big_a.Height / 2), 1f, SpriteEffects.None, 0);
            }
            else
            {
                // The win art and A prompt appear only after the win clip ends, matching when
                // Play_Nav starts accepting input.
                if (!mediaPlayerLoading && !mediaPlayerIsPlaying)
                {
                    spriteBatch.Draw(image_good_things, new Vector2(1280 / 2, 440), null, Color.White, 0f, new Vector2(image_good_things.Width / 2, image_good_things.Height / 2), 1f, SpriteEffects.None, 0);
                    spriteBatch.Draw(image_big_a, new Vector2(1280 / 2, 648 - image_big_a.Height / 2), null, Color.White, 0f, new Vector2(image_big_a.Width / 2, image_big_a.Height / 2), 1f, SpriteEffects.None, 0);

                    // In trial mode, a dark overlay asks whether to buy. A (YES, left) and B (NO,
                    // right) match the trial branch of Play_Nav.
                    if (Guide.IsTrialMode)
                    {
                        spriteBatch.Draw(image_box, new Rectangle(0, 0, 1280, 720), Color.Black * 0.75f);
                        spriteBatch.Draw(image_mirovia_bar, new Vector2(1280 / 2 - image_mirovia_bar.Width / 2, 720 / 2 - image_mirovia_bar.Height / 2), Color.White);
                        spriteBatch.DrawString(Font, "FEW PEOPLE WILL EVER BEAT THIS GAME.  CARE TO TRY?", new Vector2(1280 / 2 - Font.MeasureString("FEW PEOPLE WILL EVER BEAT THIS GAME.  CARE TO TRY?").X / 2 * 0.85f, 720 / 2 - Font.MeasureString("0").Y / 2 + 5), Color.Yellow, 0, Vector2.Zero, 0.85f, SpriteEffects.None, 0);

                        spriteBatch.Draw(image_control_b, new Vector2(1152 - image_control_b.Width, 720 / 2 - image_control_b.Height / 2), Color.White);
                        spriteBatch.DrawString(Font, "NO", new Vector2(1152 - image_control_b.Width - 5 - Font.MeasureString("NO").X, 720 / 2 - Font.MeasureString("0").Y / 2 + 2), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);

                        spriteBatch.Draw(image_control_a, new Vector2(128, 720 / 2 - image_control_a.Height / 2), Color.White);
                        spriteBatch.DrawString(Font, "YES", new Vector2(128 + image_control_a.Width + 5, 720 / 2 - Font.MeasureString("0").Y / 2 + 2), Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
                    }
                }
            }
        }

        void Woman_Move()
        {
            #region Snap
            // Snap reaches 0 after enough begs. The clip waits until no clip is busy, and none
            // plays on the press that reaches Win_Level. For level 1 (Snap 10, target 20), a snap
            // plays after press 10; at press 20 Snap is 0 again, but the win clip plays instead.
            if (Snap == 0 && Beg_Count != Win_Level && !mediaPlayerLoading && !mediaPlayerIsPlaying)
            {
                Snap = 10;
                MediaPlayer.Play(clipMomSnap[MyMath.GetRandomInteger(0, clipMomSnap.Length - 1)]);
                mediaPlayerLoading = true;
            }
            #endregion Snap

            #region Win
            // Starts the win clip once the target is met and the player is idle. Setting Win then
            // stops Beg from counting further presses.
            if (!Win && Beg_Count == Win_Level && !mediaPlayerLoading && !mediaPlayerIsPlaying)
            {
                MediaPlayer.Play(clipMomWin[MyMath.GetRandomInteger(0, clipMomWin.Length - 1)]);
                mediaPlayerLoading = true;
                Win = true;
            }
            #endregion Win

            #region Woman Blink
            // The eyes stay closed for 5 frames, then open for a random 120–300 frames before the
            // next blink.
            Woman.Blink_Timer--;
            if (Woman.Blink_Timer <= 0)
            {
                if (Woman.Is_Blinking)
                    Woman.Blink_Timer = MyMath.GetRandomInteger(120, 300);
                else
                    Woman.Blink_Timer = 5;

                Woman.Is_Blinking = !Woman.Is_Blinking;
            }
            #endregion Woman Blink

            #region Woman Mouth
            // The 0–1 frequency values are summed, clamped to 0–100 and truncated to an index into
            // values. A sum of 60 gives Lerp 2.4, index 2 and scale 0.5. Index 4, scale 1, needs
            // the full 100.
            if (mediaPlayerIsPlaying && isWomanSpeaking())
            {
                float[] values = new float[5] { 0.1f, 0.25f, 0.5f, 0.75f, 1f };
                float avg = Vis.Frequencies.Sum();
                avg = MathHelper.Clamp(avg, 0, 100);
                Woman.mouthScale = values[(int)MathHelper.Lerp(0, 4, avg / 100)];
            }
            else
                Woman.mouthScale = 0.1f;
            #endregion Woman Mouth

            #region Woman Look
            // Alternates between glancing along a random angle (radius 3) and looking straight
            // ahead, each phase lasting a random 30–180 frames.
            Woman.Look_Timer--;
            if (Woman.Look_Timer <= 0)
            {
                Woman.Look_Timer = MyMath.GetRandomInteger(30, 180);
                Woman.Is_Looking = !Woman.Is_Looking;
                if (Woman.Is_Looking)
                    Woman.Look_Vector_Target = MyMath.GetVector(MathHelper.ToRadians(MyMath.GetRandomInteger(0, 359))) * 3;
            }
            if (!Woman.Is_Looking)
                Woman.Look_Vector_Target = Vector2.Zero;

            // While her own clip plays, a fixed 118° direction at radius 5 replaces the random
            // glance. The kid's fixed speaking angle, -62°, is exactly 180° from this one.
            if (mediaPlayerIsPlaying && isWomanSpeaking())
                Woman.Look_Vector_Target = MyMath.GetVector(MathHelper.ToRadians(118)) * 5;

            // Closes one fifth of the remaining gap each frame. From 0 towards 5, the offset goes
            // 1, 1.8, 2.44 and so on, easing in without overshoot.
            Woman.Look_Vector += (Woman.Look_Vector_Target - Woman.Look_Vector) / 5;
            #endregion Woman Look
        }

        void Woman_Draw()
        {
            // The woman is anchored at her bottom-right corner at (590, 720). The overlay layers
            // use the size of the first woman image as their origin.
            if (Level == 0 || Level == 3 || Level == 6)
                spriteBatch.Draw(image_woman[0], new Vector2(590, 720), null, Color.White, 0, new Vector2(image_woman[0].Width, image_woman[0].Height), 1f, SpriteEffects.None, 0);
            if (Level == 1 || Level == 4 || Level == 7)
                spriteBatch.Draw(image_woman[1], new Vector2(590, 720), null, Color.White, 0, new Vector2(image_woman[1].Width, image_woman[1].Height), 1f, SpriteEffects.None, 0);
            if (Level == 2 || Level == 5 || Level == 8)
                spriteBatch.Draw(image_woman[2], new Vector2(590, 720), null, Color.White, 0, new Vector2(image_woman[2].Width, image_woman[2].Height), 1f, SpriteEffects.None, 0);

            // A blink replaces the eyes and pupils entirely. Otherwise, angry eyes show while she
            // speaks, and the pupils are offset by the eased Look_Vector.
            if (Woman.Is_Blinking)
                spriteBatch.Draw(image_woman_blink, new Vector2(590, 720), null, Color.White, 0, new Vector2(image_woman[0].Width, image_woman[0].Height), 1f, SpriteEffects.None, 0);
            else
            {
                if(mediaPlayerIsPlaying && isWomanSpeaking())
                    spriteBatch.Draw(image_woman_eyes_angry, new Vector2(590, 720), null, Color.White, 0, new Vector2(image_woman[0].Width, image_woman[0].Height), 1f, SpriteEffects.None, 0);
                else
                    spriteBatch.Draw(image_woman_eyes, new Vector2(590, 720), null, Color.White, 0, new Vector2(image_woman[0].Width, image_woman[0].Height), 1f, SpriteEffects.None, 0);
                spriteBatch.Draw(image_pupil, new Vector2(590, 720) + Woman.Pupil_Left + Woman.Look_Vector, null, Color.White, 0, new Vector2(image_pupil.Width / 2, image_pupil.Height / 2), 1f, SpriteEffects.None, 0);
                spriteBatch.Draw(image_pupil, new Vector2(590, 720) + Woman.Pupil_Right + Woman.Look_Vector, null, Color.White, 0, new Vector2(image_pupil.Width / 2, image_pupil.Height / 2), 1f, SpriteEffects.None, 0);
            }

            // Scales up to 0.15 draw the closed mouth. Larger scales stretch the open mouth
            // vertically by mouthScale.
            if (Woman.mouthScale <= 0.15f)
                spriteBatch.Draw(image_woman_close, new Vector2(504, 193), null, Color.White, 0f, new Vector2(image_woman_close.Width / 2, image_woman_close.Height / 2), 1f, SpriteEffects.None, 0);
            else
                spriteBatch.Draw(image_woman_open, new Vector2(504, 193), null, Color.White, 0f, new Vector2(image_woman_open.Width / 2, image_woman_open.Height / 2), new Vector2(1f, Woman.mouthScale), SpriteEffects.None, 0);
        }

        /// <summary>
        /// Tells whose clip is active by looking for "snap" or "win" in the active song's name. Any
        /// exception, such as having no active song, counts as not speaking.
        /// </summary>
        bool isWomanSpeaking()
        {
            try
            {
                if (MediaPlayer.Queue.ActiveSong.Name.Contains("snap") || MediaPlayer.Queue.ActiveSong.Name.Contains("win"))
                    return true;
            }
            catch
            {
                return false;
            }

            return false;
        }

        void Kid_Move()
        {
            #region Kid Blink
            // Same blink timing as the woman: 5 frames closed, then 120–300 frames open.
            Kid.Blink_Timer--;
            if (Kid.Blink_Timer <= 0)
            {
                if (Kid.Is_Blinking)
                    Kid.Blink_Timer = MyMath.GetRandomInteger(120, 300);
                else
                    Kid.Blink_Timer = 5;

                Kid.Is_Blinking = !Kid.Is_Blinking;
            }
            #endregion Kid Blink

            #region Kid Mouth
            if (mediaPlayerIsPlaying && isKidSpeaking())
            {
                // The first two entries are both 0.1, so a frequency sum under 50 keeps the kid's
                // mouth nearly shut.
                float[] values = new float[5] { 0.1f, 0.1f, 0.25f, 0.5f, 1f };
                float avg = Vis.Frequencies.Sum();
                avg = MathHelper.Clamp(avg, 0, 100);
                Kid.mouthScale = values[(int)MathHelper.Lerp(0, 4, avg / 100)];
            }
            else
                Kid.mouthScale = 0.1f;
            #endregion Kid Mouth

            #region Kid Look
            Kid.Look_Timer--;
            if (Kid.Look_Timer <= 0)
            {
                Kid.Look_Timer = MyMath.GetRandomInteger(30, 180);
                Kid.Is_Looking = !Kid.Is_Looking;
                // The kid's random glances use radius 8, larger than the woman's 3.
                if (Kid.Is_Looking)
                    Kid.Look_Vector_Target = MyMath.GetVector(MathHelper.ToRadians(MyMath.GetRandomInteger(0, 359))) * 8;
            }
            if (!Kid.Is_Looking)
                Kid.Look_Vector_Target = Vector2.Zero;

            // While the kid's own clip plays, a fixed -62° direction at radius 8 replaces the
            // random glance.
            if (mediaPlayerIsPlaying && isKidSpeaking())
                Kid.Look_Vector_Target = MyMath.GetVector(MathHelper.ToRadians(-62)) * 8;

            Kid.Look_Vector += (Kid.Look_Vector_Target - Kid.Look_Vector) / 5;
            #endregion Kid Look
        }

        void Kid_Draw()
        {
            // The kid is anchored at its bottom-left corner at (690, 648). The overlay layers
            // reuse the height of the first kid image.
            if (Level == 0 || Level == 3 || Level == 6)
                spriteBatch.Draw(image_kid[0], new Vector2(690, 648), null, Color.White, 0, new Vector2(0, image_kid[0].Height), 1f, SpriteEffects.None, 0);
            if (Level == 1 || Level == 4 || Level == 7)
                spriteBatch.Draw(image_kid[1], new Vector2(690, 648), null, Color.White, 0, new Vector2(0, image_kid[1].Height), 1f, SpriteEffects.None, 0);
            if (Level == 2 || Level == 5 || Level == 8)
                spriteBatch.Draw(image_kid[2], new Vector2(690, 648), null, Color.White, 0, new Vector2(0, image_kid[2].Height), 1f, SpriteEffects.None, 0);

            if (Kid.Is_Blinking)
                spriteBatch.Draw(image_kid_blink, new Vector2(690, 648), null, Color.White, 0, new Vector2(0, image_kid[0].Height), 1f, SpriteEffects.None, 0);
            else
            {
                spriteBatch.Draw(image_kid_eyes, new Vector2(690, 648), null, Color.White, 0, new Vector2(0, image_kid[0].Height), 1f, SpriteEffects.None, 0);
                spriteBatch.Draw(image_pupil, new Vector2(690, 648) + Kid.Pupil_Left + Kid.Look_Vector, null, Color.White, 0, new Vector2(image_pupil.Width / 2, image_pupil.Height / 2), 1f, SpriteEffects.None, 0);
                spriteBatch.Draw(image_pupil, new Vector2(690, 648) + Kid.Pupil_Right + Kid.Look_Vector, null, Color.White, 0, new Vector2(image_pupil.Width / 2, image_pupil.Height / 2), 1f, SpriteEffects.None, 0);
            }

            // The kid always draws the open-mouth image, squashed to mouthScale. The 0.1 resting
            // scale stands in for a closed mouth.
            spriteBatch.Draw(image_kid_open, new Vector2(785, 345), null, Color.White, 0, new Vector2(image_kid_open.Width / 2, image_kid_open.Height / 2), new Vector2(1f, Kid.mouthScale), SpriteEffects.None, 0);
        }

        /// <summary>
        /// Recognises the kid's clips by "boy" in the active song's name. Any exception counts as
        /// not speaking.
        /// </summary>
        bool isKidSpeaking()
        {
            try
            {
                if (MediaPlayer.Queue.ActiveSong.Name.Contains("boy"))
                    return true;
            }
            catch
            {
                return false;
            }

            return false;
        }

        void Beg()
        {
            // A beg counts only on a fresh A press, before the win, and while no clip is loading
            // or playing. Presses made during a clip are dropped, not queued.
            if (!Win && !mediaPlayerLoading && !mediaPlayerIsPlaying && Control.Buttons.A == ButtonState.Pressed && Old_Control.Buttons.A == ButtonState.Released)
            {
                // The index is drawn from 0 to Length-1 by MyMath. Marking the clip as loading
                // blocks the next beg and any snap until it has played.
                MediaPlayer.Play(clipBoy[MyMath.GetRandomInteger(0, clipBoy.Length - 1)]);
                mediaPlayerLoading = true;
                Beg_Count++;
                Snap--;
            }
        }

        void Draw_Main_Menu()
        {
            #region Main Menu

            // Menu rows start at y = 400 and are 40 pixels apart, left-aligned at x = 665.
            int x = 1280 - 615;
            int space = 40;
            int size = 400;

            int Menu_Loop = 0;
            // Uses the same row count as Title_Nav's wrap rule, so the highlighted row is always a
            // drawn one.
            if (Guide.IsTrialMode)
                Menu_Loop = Menu_Items.Length;
            else
                Menu_Loop = Menu_Items.Length - 1;

            for (int i = 0; i < Menu_Loop; i++)
            {
                if (Menu_Items[i] == "Music")
                {
                    if (Music_Is_On)
                        spriteBatch.DrawString(Font, Menu_Items[i] + " (on)", new Vector2(x, i * space + size), Color.Black, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                    else
                        spriteBatch.DrawString(Font, Menu_Items[i] + " (off)", new Vector2(x, i * space + size), Color.Black, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);
                }
                else
                    spriteBatch.DrawString(Font, Menu_Items[i], new Vector2(x, i * space + size), Color.Black, 0, new Vector2(0, Font.MeasureString("0").Y / 2), 1, SpriteEffects.None, 0);

                // The pointer sits 5 pixels left of the selected row and sways by up to ±1 pixel
                // with sin(Pulse).
                if (i == Menu_Selection)
                    spriteBatch.Draw(image_menu_pointer, new Vector2(x - image_menu_pointer.Width - 5 + (float)Math.Sin(Pulse), i * space + size - image_menu_pointer.Height / 2), Color.White);
            }
            #endregion Main Menu
        }

        /// <summary>
        /// Only records the destination and starts the darkening. The state swap and its init
        /// happen later in FadeScreen, and Update stops navigation until Fade is 0 again.
        /// </summary>
        void FadeTo(state next_state)
        {
            TargetState = next_state;
            Fade_Target = Fade_Speed;
        }
        /// <summary>
        /// Called from Draw once per frame, so the fade advances one step per drawn frame. With
        /// Fade_Speed 15, reaching black takes 15 frames and returning takes about as many.
        /// </summary>
        void FadeScreen()
        {
            // Fade In
            if (Fade < Fade_Target)
            {
                // Darkening phase. The frame on which Fade reaches the target is the one where the
                // screen is fully black.
                Fade++;
                if (Fade >= Fade_Target)
                {
                    Fade = Fade_Target;
                    // The swap happens at full black, and the matching init runs in the same
                    // frame. MIROVIA_Init's cover loading, Init_Title's music change and
                    // Init_Level's reset all happen out of sight.
                    State = TargetState;

                    // Level init
                    if (State == state.MIROVIA)
                        MIROVIA_Init();
                    if (State == state.Title)
                        Init_Title();
                    if (State == state.Play)
                        Init_Level();

                    // Clearing the target switches the next frames to the brightening branch,
                    // which lowers Fade back to 0.
                    Fade_Target = 0;
                }
            }
            // Fade Out
            else
            {
                // Also runs when no fade is active. Fade drops to -1 and is clamped back to
                // Fade_Target (0), so an idle screen stays at 0.
                Fade--;
                if (Fade <= Fade_Target)
                    Fade = Fade_Target;
            }
        }

        /// <summary>
        /// Only records the request and sets Show and Requested. Error_Show opens the box at the
        /// start of the next Update, and input stays blocked until it is closed.
        /// </summary>
        void Error_Call(PlayerIndex player, string title, string text, List<string> buttons, MessageBoxIcon alert)
        {
            Error.Player = player;
            Error.Show = true;
            Error.Requested = true;
            Error.Title = title;
            Error.Text = text;
            Error.Buttons = buttons;
            Error.Alert = alert;
        }
        /// <summary>
        /// A two-step driver. It first opens the requested box when the Guide is free, then polls
        /// the async result and acts on it according to the box's title.
        /// </summary>
        void Error_Show()
        {
            if (Error.Show)
            {
                #region Call
                // BeginShowMessageBox can throw while the Guide cannot accept it. The exception is
                // swallowed with Requested still set, so the call is tried again on the next
                // frame.
                if (!Guide.IsVisible && Error.Requested)
                {
                    try
                    {
                        Error.Result = Guide.BeginShowMessageBox(
                            Error.Player,
                            Error.Title,
                            Error.Text,
                            Error.Buttons,
                            0,
                            MessageBoxIcon.Alert,
                            null,
                            null);

                        // Cleared only after the box has opened, which makes this call happen once
                        // per request.
                        Error.Requested = false;
                    }
                    catch
                    {
                    }
                }
                #endregion Call

                #region Confirm
                // Waits until the player has closed the box. Until then Show stays set and the
                // state handlers are skipped.
                if ((!Error.Requested) && (Error.Result.IsCompleted))
                {
                    int? Choice = null;

                    // Only a quit warning acts on the choice. Button index 1, the second label,
                    // fades to the title; the first button or a dismissal (null) keeps playing.
                    if (Error.Title == "WARNING")
                    {
                        Choice = Guide.EndShowMessageBox(Error.Result);

                        if (Choice != null)
                        {
                            if (Choice == 1)
                            {
                                FadeTo(state.Title);
                            }
                        }
                    }
                    else if (Error.Title == "Select Storage Device" || Error.Title == "Memory Unit Removed")
                    {
                        if (Error.Title == "Memory Unit Removed")
                            Error.No_Load = true;
                    }
                    else
                        Guide.EndShowMessageBox(Error.Result);

                    // Clearing Show lets navigation run again on the next Update.
                    Error.Show = false;
                }
                #endregion Confirm
            }
        }

        /// <summary>
        /// Fires once, when a game that started in trial is no longer in trial. The selection
        /// returns to row 0 because the full game shows only four rows, and row 4 would be hidden.
        /// </summary>
        void Check_Trial_Mode()
        {
            if (!Guide.IsTrialMode && !I_Bought_The_Game)
            {
                Menu_Selection = 0;
                I_Bought_The_Game = true;
            }
        }
    }
}
