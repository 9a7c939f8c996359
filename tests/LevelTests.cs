/*
 * Tests for the level entities and the follow camera. Each test starts the game, loads a level and
 * drives it frame by frame at FrameTime. Entity tests change properties or send animation-event
 * messages, then read back colliders, sprite alpha, animator triggers and the last audio clip.
 * Camera tests move the player and read the camera transform and the shift it reports. Most tests
 * run one Engine.Frame before their first check; the rest read values that LoadLevel already sets.
 */
using System.Collections.Generic;
using QuavaRa.Example;
using QuavaRa.LevelCreator;
using UnityEngine;
using Xunit;

namespace QuavaRa.Tests
{
    public class LevelTests : GameTest
    {
        /// <summary>
        /// Reads the sprite's alpha, the value a fake entity's fade drives between 0 and 1.
        /// </summary>
        private static float Alpha(BasicEntity entity)
        {
            return entity.GetComponent<SpriteRenderer>().color.a;
        }

        /// <summary>
        /// Name of the clip last set on the AudioManager's AudioSource, read as the sound an
        /// interaction played.
        /// </summary>
        private static string LastSound()
        {
            return AudioManager.Instance.GetComponent<AudioSource>().clip.name;
        }

        /// <summary>
        /// Sets the four fake fields before any frame runs, so the platform starts fake: visible
        /// for 1 second, a 0.5-second fade, hidden for 2 seconds. _fakeVisibleInverval is written
        /// as it stands, since SetField takes the field by that exact name.
        /// </summary>
        private static Scenes.Level LoadLevelWithFakePlatform()
        {
            var level = Scenes.LoadLevel();
            Engine.SetField(level.Platform, "_isFake", true);
            Engine.SetField(level.Platform, "_fakeAnimationTime", 0.5f);
            Engine.SetField(level.Platform, "_fakeVisibleInverval", 1f);
            Engine.SetField(level.Platform, "_fakeInvisibleInterval", 2f);
            return level;
        }

        /// <summary>
        /// Checkpoints counted from the start of the level are 0.125 s, 0.875 s, 1.375 s, 1.875 s,
        /// 3.375 s and 4.375 s. With the fake timings these fall in the visible span, the fade-out,
        /// the hidden span, still hidden, and back at full alpha after the fade-in.
        /// </summary>
        [Fact]
        public void AFakeEntityLosesItsColliderAndFadesOutAndInOnItsIntervals()
        {
            StartGame();
            var level = LoadLevelWithFakePlatform();
            Engine.Frame(FrameTime);

            Assert.False(level.Platform.GetComponent<BoxCollider2D>().enabled);
            RunSeconds(0.75f);
            Assert.Equal(1f, Alpha(level.Platform));
            RunSeconds(0.5f);
            Assert.InRange(Alpha(level.Platform), 0.01f, 0.99f);
            RunSeconds(0.5f);
            Assert.Equal(0f, Alpha(level.Platform));
            // At alpha 0, IsVisible also reports false, not just the colour.
            Assert.False(level.Platform.IsVisible);
            RunSeconds(1.5f);
            Assert.Equal(0f, Alpha(level.Platform));
            RunSeconds(1f);
            Assert.Equal(1f, Alpha(level.Platform));
        }

        /// <summary>
        /// Only the gem, obstacle and portal are made fake. The platform stays real, so after 5
        /// seconds it must still collide and be visible.
        /// </summary>
        [Fact]
        public void EveryKindOfFakeEntityHasItsColliderDisabledAndARealOneKeepsItAndStaysOpaque()
        {
            StartGame();
            var level = Scenes.LoadLevel();
            var fakes = new BasicEntity[] { level.Gem, level.Obstacle, level.Portal };
            foreach (var entity in fakes)
            {
                entity.IsFake = true;
            }
            Engine.Frame(FrameTime);

            foreach (var entity in fakes)
            {
                // Read through the base Collider2D type, so one check fits all three entities.
                Assert.False(entity.GetComponent<Collider2D>().enabled);
            }
            RunSeconds(5f);
            Assert.True(level.Platform.GetComponent<BoxCollider2D>().enabled);
            Assert.True(level.Platform.IsVisible);
        }

        [Fact]
        public void WithTheBrainSelectedAFakeEntityIsInvisibleAtOnceAndNeverFadesIn()
        {
            StartGame();
            // Brain is selected after StartGame and before the level loads. The fake platform then
            // starts at alpha 0. The 8 seconds are well past the 4.375 s by which a fake platform
            // is opaque again without Brain.
            GameManager.Instance.PlayerData.SelectedCharacter = Character.Brain;
            var level = LoadLevelWithFakePlatform();
            Engine.Frame(FrameTime);

            Assert.Equal(0f, Alpha(level.Platform));
            RunSeconds(8f);
            Assert.Equal(0f, Alpha(level.Platform));
        }

        [Fact]
        public void AGemPicksUpAndRaisesOnPickedUpFromItsAnimationEventAndRestartsUnpicked()
        {
            StartGame();
            var level = Scenes.LoadLevel();
            Engine.Frame(FrameTime);
            var animator = level.Gem.GetComponent<Animator>();
            int pickedUp = 0;
            // The handler is attached before Interact, so no raise is missed.
            level.Gem.OnPickedUp += () => pickedUp++;

            level.Gem.Interact();
            Assert.Equal("GemPickedUp", LastSound());
            Assert.True(animator.GetBool("IsPickedUp"));
            // SendMessage delivers the animation event by name. pickedUp is then 1, so across
            // Interact and the event the handler ran exactly once.
            level.Gem.gameObject.SendMessage("PickUpAnimationStart");
            Assert.Equal(1, pickedUp);

            // Restart clears the IsPickedUp bool, so the gem can be picked up again.
            level.Gem.Restart();
            Assert.False(animator.GetBool("IsPickedUp"));
        }

        [Fact]
        public void APortalDecaysWithItsWorldsSoundAndRaisesTheTeleportEventsAndAnObstacleInteracts()
        {
            StartGame();
            var level = Scenes.LoadLevel();
            Engine.Frame(FrameTime);
            var events = new List<string>();
            level.Portal.OnTeleportStarted += () => events.Add("started");
            level.Portal.OnTeleportFinished += () => events.Add("finished");
            // WorldScene is set after the level loads but before Interact. The decay clip is
            // therefore chosen at interaction time from the current world: Forest gives
            // ForestDecay.
            GameManager.Instance.WorldScene = GameScenes.Forest;

            level.Portal.Interact();
            Assert.Equal("ForestDecay", LastSound());
            Assert.Equal(new[] { "Decay" }, level.Portal.GetComponent<Animator>().Triggers);
            // The two messages deliver the animation events, and the handlers record them in the
            // order they were sent.
            level.Portal.gameObject.SendMessage("OnTeleportAnimationStarted");
            level.Portal.gameObject.SendMessage("OnTeleportAnimationFinished");
            Assert.Equal(new[] { "started", "finished" }, events);
            level.Portal.Restart();
            Assert.Equal("Idle", level.Portal.GetComponent<Animator>().CurrentState);

            level.Obstacle.Interact();
            // The obstacle fires a single Interact trigger.
            Assert.Equal(new[] { "Interact" }, level.Obstacle.GetComponent<Animator>().Triggers);
        }

        [Fact]
        public void PlacementPropertiesRoundTrip()
        {
            StartGame();
            var level = Scenes.LoadLevel();
            var gem = level.Gem;

            gem.Flipped = new Flipped(true, false);
            // Flipping x sets the x scale to -1 and leaves y at 1, with z read back as 0. Flipped
            // then reports x true and y false.
            Assert.Equal(new Vector3(-1, 1, 0), gem.transform.localScale);
            Assert.True(gem.Flipped.x);
            Assert.False(gem.Flipped.y);
            gem.RotationZ = 90f;
            Assert.Equal(90f, gem.RotationZ, 3);
            gem.IsVisible = false;
            Assert.False(gem.IsVisible);
            gem.Position = new Vector2(3, 4);
            Assert.Equal(new Vector2(3, 4), gem.Position);
            // Active false deactivates the GameObject itself, as activeSelf shows.
            gem.Active = false;
            Assert.False(gem.Active);
            Assert.False(gem.gameObject.activeSelf);
        }

        [Fact]
        public void DecorativeAnimationsTriggerOnRandomWaitsAndScaleBackAndForth()
        {
            StartGame();
            var level = Scenes.LoadLevel();
            Engine.Frame(FrameTime);
            var appear = level.Appearing.GetComponent<Animator>().Triggers;
            var visible = level.Visible.GetComponent<Animator>().Triggers;
            var scales = new List<float>();

            // One frame plus 0.875 s makes 1 second, the shortest wait, so no Appear trigger has
            // fired yet.
            RunSeconds(0.875f);
            Assert.Empty(appear);
            // 240 frames of 0.125 s make 30 seconds. The Scale object's x scale is sampled after
            // each frame.
            for (int i = 0; i < 240; i++)
            {
                Engine.Frame(FrameTime);
                scales.Add(level.Scale.transform.localScale.x);
            }

            // 30 seconds of waits between 1 and 3 seconds each.
            Assert.InRange(appear.Count, 10, 30);
            Assert.All(appear, trigger => Assert.Equal("Appear", trigger));
            Assert.InRange(visible.Count, 10, 30);
            for (int i = 0; i < visible.Count; i++)
            {
                // The Visible object alternates, starting with Dissappear, the trigger name as it
                // is spelled.
                Assert.Equal(i % 2 == 0 ? "Dissappear" : "Appear", visible[i]);
            }
            // In the first 4 frames (0.5 s) the scale passes 1.3, and in the next 4 it drops under
            // 1.2. In the last 40 frames (5 s) it passes 1.3 again, so the back-and-forth is still
            // running.
            Assert.InRange(scales.GetRange(0, 4).FindAll(s => s > 1.3f).Count, 1, 4);
            Assert.InRange(scales.GetRange(4, 4).FindAll(s => s < 1.2f).Count, 1, 4);
            Assert.Contains(scales.GetRange(200, 40), s => s > 1.3f);
        }

        [Fact]
        public void TheFollowCameraIsPreparedFromTheOrthographicCameraAndFollowsThePlayerUpToItsLimit()
        {
            StartGame();
            var level = Scenes.LoadLevel();
            float shift = -1f;
            // shift records the horizontal move the camera reports after each update.
            level.Camera.OnPostMoveUpdate += x => shift = x;

            // Before any frame, Size and Center are already taken from the orthographic camera: a
            // 17.78 by 10 view, with its centre at half of each.
            Assert.Equal(17.78f, level.Camera.Size.x, 2);
            Assert.Equal(10f, level.Camera.Size.y, 2);
            Assert.Equal(8.89f, level.Camera.Center.x, 2);
            Assert.Equal(5f, level.Camera.Center.y, 2);
            Engine.Frame(FrameTime);
            // The first frame places the camera at the centre less 2 on x (8.89 - 2 = 6.89), at y
            // 2 and z -10.
            Assert.Equal(6.89f, level.Camera.transform.position.x, 2);
            Assert.Equal(2f, level.Camera.transform.position.y, 2);
            Assert.Equal(-10f, level.Camera.transform.position.z, 2);

            level.Player.transform.position = new Vector3(5, 0, 0);
            Engine.Frame(FrameTime);
            // With the player at x 5, the camera moves 3.5 right and reports a shift of 3.5.
            // Together with the 8.5 for x 10 in the restart test, both match a move equal to the
            // player's x less 1.5.
            Assert.Equal(6.89f + 3.5f, level.Camera.transform.position.x, 2);
            Assert.Equal(3.5f, shift, 3);

            // Past the limit of 50 + 2 - 17.78 = 34.22, only vertical following remains.
            level.Player.transform.position = new Vector3(40, 0, 0);
            Engine.Frame(FrameTime);
            float limitX = level.Camera.transform.position.x;
            // One frame with the player at x 40 takes the camera to at least the 34.22 limit.
            Assert.True(limitX >= 34.22f);
            level.Player.transform.position = new Vector3(48, 10, 0);
            Engine.Frame(FrameTime);
            // At x 48 the camera's x stays where it is and the shift is reported as 0. y still
            // follows the player at 10, reaching 9.5.
            Assert.Equal(limitX, level.Camera.transform.position.x);
            Assert.Equal(0f, shift);
            Assert.Equal(7.5f + 2f, level.Camera.transform.position.y, 2);
        }

        [Fact]
        public void CameraDataWithFlipXNegatesTheProjectionsXScale()
        {
            StartGame();
            // The first level is read unflipped. Engine.Reset then clears the scene, so the second
            // level is built fresh with FlipX.
            float unflipped = Scenes.LoadLevel().Camera.ProjectionMatrix.m00;
            Engine.Reset();
            StartGame();
            var level = Scenes.LoadLevel(new CameraData { FlipX = true });

            Assert.Equal(-unflipped, level.Camera.ProjectionMatrix.m00);
            Assert.Equal(-1f, level.Camera.Direction.x);
            Assert.Equal(1f, level.Camera.Direction.y);
        }

        [Fact]
        public void AShakeStopsFollowingMovesWithinTheMagnitudeAndPutsTheCameraBack()
        {
            StartGame();
            var level = Scenes.LoadLevel();
            Engine.Frame(FrameTime);
            Vector3 start = level.Camera.transform.position;
            float largest = 0f;

            // Shake stops following at once.
            level.Camera.Shake(1f);
            Assert.False(level.Camera.IsFollowing);
            for (int i = 0; i < 8; i++)
            {
                Engine.Frame(FrameTime);
                // largest keeps the greatest distance from the start position over 8 frames, which
                // is 1 second.
                largest = System.Math.Max(largest, (level.Camera.transform.position - start).magnitude);
            }
            // The upper bound 0.5 * 1.415 ≈ 0.71 is the diagonal of half the magnitude on both
            // axes: √(0.5² + 0.5²) ≈ 0.707. The lower bound shows the camera moved at all.
            Assert.InRange(largest, 0.0001f, 0.5f * 1.415f);
            RunSeconds(0.5f);
            // After 1.5 s the camera is exactly back at its start, and following stays off after
            // the shake.
            Assert.Equal(start, level.Camera.transform.position);
            Assert.False(level.Camera.IsFollowing);
        }

        [Fact]
        public void RestartGlidesToThePlayerResumesFollowingAndCallsDone()
        {
            StartGame();
            var level = Scenes.LoadLevel();
            Engine.Frame(FrameTime);
            // Following is switched off and the player moved to x 10, so Restart has a distance to
            // glide.
            level.Camera.IsFollowing = false;
            level.Player.transform.position = new Vector3(10, 0, 0);
            bool done = false;

            level.Camera.Restart(() => done = true);
            RunSeconds(0.5f);
            Assert.False(done);
            // After 0.5 s, done has not run yet and the camera is between its start near 6.89 and
            // the target 15.39.
            Assert.InRange(level.Camera.transform.position.x, 6.9f, 15.38f);
            RunSeconds(0.75f);
            Assert.True(done);
            Assert.True(level.Camera.IsFollowing);
            // After 1.25 s in total the glide has ended: done ran, following is back on and x is
            // 6.89 + 8.5.
            Assert.Equal(8.5f + 6.89f, level.Camera.transform.position.x, 2);
        }
    }
}
