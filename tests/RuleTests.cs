/*
 * Checks the game's rules by driving its real classes. Most tests load a level through Load and
 * advance it with Steps, one fixed frame at a time. Load accepts either a file under
 * Content/Levels or inline markup, which it first writes to a temp file. Private fields such as
 * the catapult, its state and the sound cues are read through Session.Field. The Items markup is
 * built from Item, Prop and Box, and each of its items exercises one custom property. Tests that
 * change thread-wide state, such as culture or held keys, put it back in finally blocks.
 */
using System;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using CatapultAttack_Win;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace CatapultAttack_Win.Tests
{
    /// <summary>
    /// The rules the jobs rest on, each through the game's own classes.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Every Update in these tests sees a total time of zero and 16 ms elapsed, so 60 steps
        /// come to 960 ms of elapsed frame time.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));

        /// <summary>Loads a level as GameplayScreen does, from a file beside the program or from XML.</summary>
        static Level Load(string fileOrXml)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Levels", fileOrXml);
            // Markup is told apart from a file name only by a leading '<'. The Content path built
            // above is then replaced by a temp file that holds the markup.
            if (fileOrXml.StartsWith("<"))
            {
                file = Path.GetTempFileName();
                File.WriteAllText(file, fileOrXml);
            }
            AudioData.Instance.LoadContent();
            // The 1280 by 720 back buffer gives the 16:9 ratio behind the Items comment: a width
            // of 10 units shows 10 * 720 / 1280 = 5.625 units high.
            GraphicsDevice device = new GraphicsDevice(new PresentationParameters { BackBufferWidth = 1280, BackBufferHeight = 720 });
            Level level = Level.Load(file);
            // Items are loaded only after Level.Load has read the file, and they receive a fresh
            // content manager rooted at Content.
            level.LoadItems(new ContentManager(new GameServiceContainer(), "Content"), device, new SpriteBatch(device));
            return level;
        }

        static void Steps(Level level, int count)
        {
            for (int i = 0; i < count; i++)
                level.Update(Frame);
        }

        [Fact]
        public void Level_ScoreIs200PerKillPerShotInTens_LossPastTheLastShot_CompletedOnceCounted()
        {
            Level level = Load("level1.xml");
            // Score and loss depend on the catapult's shot count, so the test reaches the private
            // catapult and sets m_bulletsLeft directly.
            Catapult catapult = Session.Field<Catapult>(level, "m_catapult");
            Assert.Equal(0, level.GetScore());

            level.EnemiesLeft = 0;
            catapult.m_bulletsLeft = 0;
            // With no enemies and no shots left, the score is 60. Zero shots is still not a loss;
            // only -1 is, as the next asserts show.
            Assert.Equal(60, level.GetScore());
            Assert.False(level.IsLoss());
            catapult.m_bulletsLeft = -1;
            Assert.True(level.IsLoss());

            catapult.m_bulletsLeft = 2;
            Assert.Equal(200, level.GetScore());
            // With no enemies left, completion waits: it is false after 60 frames (960 ms) and
            // true after 120 frames (1920 ms).
            Steps(level, 60);
            Assert.False(level.IsCompleted());
            Steps(level, 60);
            Assert.True(level.IsCompleted());

            // The Replace strips the level's Name and Bullets properties by their exact markup.
            // This level therefore loads without either property, and with 49 shots left it scores
            // 600.
            Level unnamed = Load(Items.Replace(Prop("Name", "string", "t") + Prop("Bullets", "string", "3"), ""));
            unnamed.EnemiesLeft = 0;
            Session.Field<Catapult>(unnamed, "m_catapult").m_bulletsLeft = 49;
            Assert.Equal(600, unnamed.GetScore());
            // SpriteBatch needs Begin before drawing, and drawLevelName is called here on a level
            // that has no Name property.
            Session.Field<SpriteBatch>(unnamed, "m_spriteBatch").Begin();
            unnamed.drawLevelName();
        }

        [Fact]
        public void Catapult_PullsToItsLimit_ReleasesOnlyWhenHeld_ThenFiresOnce()
        {
            Level level = Load("level1.xml");
            Catapult catapult = Session.Field<Catapult>(level, "m_catapult");
            // The state is re-read through reflection on each call, so every assert sees the
            // current value.
            Func<Catapult.eCatapultState> state = () => Session.Field<Catapult.eCatapultState>(catapult, "m_state");
            Action<int> run = frames =>
            {
                // The catapult and the level are each updated once per frame, catapult first.
                for (int i = 0; i < frames; i++) { catapult.Update(); level.Update(Frame); }
            };
            Assert.Equal(0, catapult.GetThrowPower());

            catapult.PullRope();
            // A release while the rope is still being pulled is ignored. After 60 frames the state
            // is still PULL_ROPE and the power lies between 20 and 99.
            catapult.ReleaseRope();
            run(60);
            Assert.Equal(Catapult.eCatapultState.PULL_ROPE, state());
            Assert.InRange(catapult.GetThrowPower(), 20, 99);

            run(200);
            // After 200 more frames the pull reaches its limit: the state is HOLD_ROPE and the
            // power is 100.
            Assert.Equal(Catapult.eCatapultState.HOLD_ROPE, state());
            Assert.Equal(100, catapult.GetThrowPower());

            catapult.ReleaseRope();
            // Once released from HOLD_ROPE, a HoldRope call does not bring back the held state.
            catapult.HoldRope();
            Assert.Equal(Catapult.eCatapultState.RELEASE_ROPE, state());
            run(60);
            Assert.Equal(Catapult.eCatapultState.NOT_STRAINED, state());
            // After the throw, the catapult is back at NOT_STRAINED with m_bulletsLeft at 2.
            Assert.Equal(2, catapult.m_bulletsLeft);
            catapult.HoldRope();
            // From NOT_STRAINED, holding and releasing without a pull changes nothing.
            catapult.ReleaseRope();
            Assert.Equal(Catapult.eCatapultState.NOT_STRAINED, state());

            // The last shot leaves the rope on the hidden template; throwing again moves it but keeps its mass.
            Action throwOnce = () => { catapult.PullRope(); run(200); catapult.HoldRope(); catapult.ReleaseRope(); run(60); };
            // Starting from 1 shot, two throws take m_bulletsLeft down to -1, which is the loss
            // value tested earlier.
            catapult.m_bulletsLeft = 1;
            throwOnce();
            // The projectile template's mass is read between the two throws, then compared after
            // the second one.
            Body template = level.getItemByName("projectile").getBody();
            float mass = template.Mass;
            throwOnce();
            Assert.Equal(-1, catapult.m_bulletsLeft);
            Assert.Equal(mass, template.Mass);
        }

        static string Item(string type, string name, int x, int y, string props, string shape)
        {
            // Markup uses single quotes, and values are pasted in unescaped. Props and shape go in
            // that order, inside and after CustomProperties.
            return "<Item xsi:type='" + type + "' Name='" + name + "' Visible='true'><Position><X>" + x + "</X><Y>" + y + "</Y></Position><CustomProperties>"
                + props + "</CustomProperties>" + shape + "</Item>";
        }

        static string Prop(string name, string type, string value)
        {
            return "<Property Name='" + name + "' Type='" + type + "' Description=''>" + value + "</Property>";
        }

        static string Box(string name, int x, int y, string props)
        {
            // Every box is 50 by 50 px with the wood texture, and any extra properties follow
            // Texture.
            return Item("RectangleItem", name, x, y, Prop("Texture", "string", "wood") + props, "<Width>50</Width><Height>50</Height>");
        }

        // bbox 0,0 to 1000,500 px is 10 by 5 units: the camera fits the width and shows 5.625 high, so the
        // lower border is 5 + 2.8125.
        static readonly string Items = "<?xml version='1.0'?><Level xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' Name='t' Visible='true'><Layers>"
            + "<Layer Name='items' Visible='true'><Items>"
            + Item("CircleItem", "bbox_min", 0, 0, Prop("Type", "string", "bbox"), "<Radius>1</Radius>")
            + Item("CircleItem", "bbox_max", 1000, 500, Prop("Type", "string", "bbox"), "<Radius>1</Radius>")
            + Box("plain", 0, 0, "")
            + Box("tuned", 100, 0, Prop("Friction", "string", "80") + Prop("Restitution", "string", "50") + Prop("Mass", "string", "200")
                + Prop("LinearDamping", "string", "12.5") + Prop("AngularDamping", "string", "20") + Prop("Target", "Item", "plain"))
            + Box("ground", 200, 0, Prop("Type", "string", "static"))
            + Box("lift", 300, 0, Prop("Type", "string", "kinematic"))
            + Box("enemy", 400, 0, Prop("Enemy", "bool", "true"))
            + Box("friend", 450, 0, Prop("Enemy", "bool", "false"))
            + Item("CircleItem", "axle", 100, 0, Prop("Type", "string", "revolute joint") + Prop("BodyA", "string", "ground") + Prop("BodyB", "string", "tuned")
                + Prop("Motor", "string", "2.5"), "<Radius>5</Radius>")
            + Item("PathItem", "slope", 0, 0, Prop("Type", "string", "static") + Prop("Tile", "bool", "false"),
                "<WorldPoints><Vector2><X>800</X><Y>100</Y></Vector2><Vector2><X>900</X><Y>100</Y></Vector2><Vector2><X>900</X><Y>200</Y></Vector2>"
                + "<Vector2><X>800</X><Y>100</Y></Vector2></WorldPoints>")
            + Box("ghost", 500, 0, Prop("Collision", "bool", "false"))
            + Box("ghost_enemy", 600, 0, Prop("Enemy", "bool", "true") + Prop("Collision", "bool", "false"))
            + Box("bullet", 700, 0, Prop("CollisionBullet", "bool", "false"))
            + Item("CircleItem", "child", 25, 25, Prop("Parent", "string", "plain") + Prop("Texture", "string", "stone"), "<Radius>10</Radius>")
            + Item("CircleItem", "ball", 225, -200, Prop("Texture", "string", "stone"), "<Radius>10</Radius>")
            + Box("inside", 800, 700, Prop("Type", "string", "static"))
            + Box("below", 900, 800, Prop("Type", "string", "static") + Prop("Enemy", "bool", "true"))
            + "</Items></Layer></Layers><CustomProperties>" + Prop("Name", "string", "t") + Prop("Bullets", "string", "3") + "</CustomProperties></Level>";

        [Fact]
        public void Item_CustomPropertiesApplyAtLoad()
        {
            // Level data writes fractions with a dot, whatever the machine's culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // In de-DE a comma is the decimal mark, so reading "12.5" with the current culture
            // would misread it. The load runs under this culture to prove the loader ignores it.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Level level;
            try
            {
                level = Load(Items);
            }
            finally
            {
                // The culture is restored even if loading throws, so later tests run under the
                // machine's own culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Func<string, Item> item = name => level.getItemByName(name);
            Func<string, Fixture> fixture = name => item(name).getFixture();

            // "plain" has no tuning properties, so its values are the defaults: friction 0.5,
            // restitution 0.2 and linear damping 0.3.
            Assert.Equal(0.5f, fixture("plain").Friction);
            Assert.Equal(0.2f, fixture("plain").Restitution);
            Assert.Equal(0.3f, item("plain").getBody().LinearDamping, 5);
            Assert.Equal(CollisionCategory.Cat1, fixture("plain").CollisionCategories);
            // Numeric properties are scaled by 1/100 at load. Friction 80 becomes 0.8, restitution
            // 50 becomes 0.5, linear damping 12.5 becomes 0.125, angular damping 20 becomes 0.2
            // and motor 2.5 becomes 0.25.
            Assert.Equal(0.8f, fixture("tuned").Friction, 5);
            Assert.Equal(0.5f, fixture("tuned").Restitution, 5);
            Assert.Equal(0.125f, item("tuned").getBody().LinearDamping, 5);
            Assert.Equal(0.25f, ((RevoluteJoint)item("axle").getJoint()).MotorSpeed, 5);
            Assert.Equal(0.2f, item("tuned").getBody().AngularDamping, 5);
            // "tuned" and "enemy" are the same 50 px box, so Mass 200 is checked as twice the mass
            // the enemy box gets without a Mass property.
            Assert.Equal(2 * item("enemy").getBody().Mass, item("tuned").getBody().Mass, 4);
            // An Item-typed property resolves to the item object at level load. The dictionary
            // alone only keeps the name, as SerializableDictionary_ReadsTypedValues shows.
            Assert.Same(item("plain"), item("tuned").CustomProperties["Target"].value);

            // The Type property chooses the body type, and with no Type the body is dynamic.
            Assert.Equal(BodyType.Dynamic, item("plain").getBody().BodyType);
            Assert.Equal(BodyType.Static, item("ground").getBody().BodyType);
            Assert.Equal(BodyType.Kinematic, item("lift").getBody().BodyType);

            // An enemy is put in Cat30 and collides with every category except Cat30, so two
            // enemies never touch each other.
            Assert.Equal(CollisionCategory.Cat30, fixture("enemy").CollisionCategories);
            Assert.Equal(CollisionCategory.All & ~CollisionCategory.Cat30, fixture("enemy").CollidesWith);
            // Three items are marked Enemy true: enemy, ghost_enemy and below. "friend" has Enemy
            // false and is not counted.
            Assert.Equal(3, level.EnemiesLeft);
            // Collision false clears every collision category, except that an enemy still collides
            // with Cat11.
            Assert.Equal(CollisionCategory.None, fixture("ghost").CollidesWith);
            Assert.Equal(CollisionCategory.Cat11, fixture("ghost_enemy").CollidesWith);
            Assert.Equal(CollisionCategory.Cat20, fixture("bullet").CollisionCategories);
            // CollisionBullet false puts the fixture in Cat20, which collides with everything
            // except Cat10 and Cat11.
            Assert.Equal(CollisionCategory.All & ~(CollisionCategory.Cat10 | CollisionCategory.Cat11), fixture("bullet").CollidesWith);

            Assert.True(item("child").isChild());
            // A Parent property attaches the child's fixture to the parent's body, so plain's body
            // holds two fixtures.
            Assert.Same(item("plain").getBody(), item("child").getBody());
            Assert.Equal(2, item("plain").getBody().FixtureList.Count);

            // An untiled shape stretches its texture once over its box, wherever it stands.
            Vector2[] uv = Session.Field<VertexPositionTexture[]>(item("slope"), "m_vertices").Select(v => v.TextureCoordinate).ToArray();
            // Each of the four UV extremes is read separately, so the texture spans exactly 0 to 1
            // on both axes.
            Assert.Equal(new[] { 0f, 1f, 0f, 1f }, new[] { uv.Min(t => t.X), uv.Max(t => t.X), uv.Min(t => t.Y), uv.Max(t => t.Y) });
        }

        [Fact]
        public void Item_HalfAScreenBelowTheScene_IsRemoved_AndAnEnemyThereCountsAsKilled()
        {
            Level level = Load(Items);
            // One step is enough for the removal check. "inside" at y 700 px (7 units) lies above
            // the lower border of 5 + 2.8125 = 7.8125 and stays; "below" at 800 px (8 units) lies
            // past it.
            Steps(level, 1);
            Assert.NotNull(level.getItemByName("inside"));
            Assert.Null(level.getItemByName("below"));
            // "below" is an enemy, so its removal takes EnemiesLeft from 3 to 2.
            Assert.Equal(2, level.EnemiesLeft);
        }

        [Fact]
        public void Camera_ATallSceneFitsItsHeight_AndTheLowerBorderFollowsIt()
        {
            WorldExt world = new WorldExt(Vector2.Zero);
            world.SetScreenDimensions(new Viewport { Width = 1280, Height = 720 });
            world.UpdateBBox(new Vector2(0, 0));
            // The bounding box is 10 by 100 units, taller than 16:9, so the camera fits the
            // height.
            world.UpdateBBox(new Vector2(10, 100));
            world.UpdateCamera();

            // Fitting 100 units high gives M22 = 2/100. The shown width is 100 * 1280 / 720 ≈
            // 177.8 units, so M11 = 2/177.8.
            Assert.Equal(2f / 100, world.m_projection.M22, 5);
            Assert.Equal(2f / (100 * 1280f / 720), world.m_projection.M11, 5);
            // The lower border is the box bottom plus half the shown height: 100 + 100 / 2 = 150.
            Assert.Equal(150, world.m_lowerBorder, 3);
        }

        [Fact]
        public void Item_AHardHitOnWood_PlaysEachOfTheThreeWoodSounds()
        {
            Level level = Load(Items);
            Body ball = level.getItemByName("ball").getBody();
            // The cues are reached through AudioData's private field. The test requires cues 1, 2
            // and 3 to be playing at the same time.
            Cue[] impacts = Session.Field<Cue[]>(AudioData.Instance, "m_soundImpacts");
            // The cap of 100 drops ends the loop, so the test fails at the assert instead of
            // running forever.
            for (int drop = 0; drop < 100 && !(impacts[1].IsPlaying && impacts[2].IsPlaying && impacts[3].IsPlaying); drop++)
            {
                // Each drop puts the ball back at (2.25, -1) units and throws it down at 20 units
                // per second, so every drop is as hard as the first.
                ball.SetTransform(new Vector2(2.25f, -1), 0);
                ball.LinearVelocity = new Vector2(0, 20);
                Steps(level, 10);
                // The short real-time pause happens between drops while the cues are checked.
                Thread.Sleep(20);
            }
            Assert.True(impacts[1].IsPlaying && impacts[2].IsPlaying && impacts[3].IsPlaying);
        }

        [Fact]
        public void SerializableDictionary_ReadsTypedValues()
        {
            SerializableDictionary properties = (SerializableDictionary)new XmlSerializer(typeof(SerializableDictionary)).Deserialize(new StringReader(
                "<SerializableDictionary>" + Prop("Texture", "string", "wood") + Prop("Enemy", "bool", "true") + Prop("Target", "Item", "plain")
                + "<Property Name='Empty' Type='string' Description='none' /></SerializableDictionary>"));

            Assert.Equal("wood", properties["Texture"].value);
            // A bool-typed property yields a boolean true, not the text "true".
            Assert.Equal(true, properties["Enemy"].value);
            // An Item-typed property keeps only the referenced name, while its type records Item.
            Assert.Equal("plain", properties["Target"].value);
            Assert.Equal(typeof(Item), properties["Target"].type);
            // A self-closing element reads as an empty string, and its Description still comes
            // through.
            Assert.Equal("", properties["Empty"].value);
            Assert.Equal("none", properties["Empty"].description);
        }

        [Fact]
        public void GameData_AMissingOrShortSave_LoadsAsDefaults()
        {
            Session session = new Session();
            // The new Session's empty home holds no save, so the game looks for its save there.
            Environment.SetEnvironmentVariable("HOME", session.Home);
            GameData.Instance.SetLevelsCompleted(5);
            GameData.Instance.RequestLoad(PlayerIndex.One);
            // The load runs inside Update after RequestLoad. With no save file it resets the 5
            // completed levels set above to 0.
            GameData.Instance.Update();
            Assert.Equal(0, GameData.Instance.GetLevelsCompleted());

            // This save carries only 3 entries in levelsScore. After loading, levelsCompleted
            // reads 0 instead of 4, and music volume reads 60.
            GameData.SaveGameData shortSave = new GameData.SaveGameData { levelsCompleted = 4, levelsScore = new int[3] };
            session = new Session(shortSave);
            Environment.SetEnvironmentVariable("HOME", session.Home);
            GameData.Instance.RequestLoad(PlayerIndex.One);
            GameData.Instance.Update();
            Assert.Equal(0, GameData.Instance.GetLevelsCompleted());
            Assert.Equal(60, GameData.Instance.GetMusicVolume());
        }

        [Fact]
        public void InputState_APressCountsOnce_ForTheControllingPlayerOrAny()
        {
            InputState input = new InputState();
            PlayerIndex player;
            try
            {
                Keyboard.SetHeldKeys(Keys.Enter);
                input.Update();
                Assert.False(input.IsMenuSelect(PlayerIndex.Two, out player));
                // The Enter press is found when any player is asked (null) and is reported as
                // player One. Asking for player Two does not match.
                Assert.True(input.IsMenuSelect(null, out player));
                Assert.Equal(PlayerIndex.One, player);
                input.Update();
                // With Enter still held on the next update, select is false, so a press counts
                // only on the frame it goes down.
                Assert.False(input.IsMenuSelect(null, out player));

                Keyboard.SetHeldKeys(Keys.Escape, Keys.Down);
                input.Update();
                Assert.True(input.IsMenuCancel(PlayerIndex.One, out player));
                Assert.True(input.IsMenuDown(PlayerIndex.One));
                Assert.False(input.IsMenuUp(PlayerIndex.One));
            }
            finally
            {
                // All keys are released so later tests start with none held.
                Keyboard.SetHeldKeys();
            }
        }
    }
}
