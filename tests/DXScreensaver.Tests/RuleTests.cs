/*
 * Checks with xUnit the numbers behind the saver's look: the GaussianBlur kernel and its texel
 * offsets, and how Particles spawns, ages, culls and wraps its clock. The particle tests build
 * Particles on a real Game with content read from embedded resources, then drive it only through
 * Tick, which hands Update an elapsed time while the total stays zero. Since births and ages are
 * read from the Particles' own clock, each test gets its timings by adding up the elapsed times it
 * passed.
 */
using System;
using System.Linq;
using System.Resources;
using DXScreensaver;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;

namespace DXScreensaver.Tests
{
    /// <summary>The rules that the full-screen saver rests on: the blur's kernel and offsets, and
    /// how Particles spawns, ages and culls its particles.</summary>
    public class RuleTests
    {
        [Fact]
        public void TheBlurKernelIsANormalisedGaussianAndItsOffsetsAreTexelSteps()
        {
            GaussianBlur blur = new GaussianBlur();
            // Radius 2 gives 2 × 2 + 1 = 5 weights, and sigma is radius ÷ amount: 2 ÷ 0.7 ≈ 2.857.
            blur.ComputeKernel(2, 0.7f);
            float[] k = blur.Kernel;
            Assert.Equal(5, k.Length);
            Assert.Equal(2 / 0.7f, blur.Sigma, 4);
            Assert.Equal(1f, k.Sum(), 5);
            Assert.Equal(new[] { k[4], k[3] }, new[] { k[0], k[1] });
            // Neighbouring weights must fall off as e^(−d²/2σ²): one step from the centre gives
            // exp(−1/(2 × 2.857²)) ≈ 0.94.
            Assert.Equal(Math.Exp(-1 / (2 * blur.Sigma * blur.Sigma)), k[1] / k[2], 5);
            Assert.Equal(Math.Exp(-4 / (2 * blur.Sigma * blur.Sigma)), k[0] / k[2], 5);

            blur.ComputeKernel(7, 1);
            Assert.Equal(15, blur.Kernel.Length);
            // Offsets are steps of one texel: with radius 7, index 0 is 7 texels left, −7 ÷ 100 =
            // −0.07 across and −7 ÷ 50 = −0.14 down.
            blur.ComputeOffsets(100, 50);
            Assert.Equal(new[] { -0.07f, 0f, 0.07f }, new[] { blur.TextureOffsetsX[0].X, blur.TextureOffsetsX[7].X, blur.TextureOffsetsX[14].X });
            Assert.Equal(new[] { -0.14f, 0.14f }, new[] { blur.TextureOffsetsY[0].Y, blur.TextureOffsetsY[14].Y });
            Assert.True(blur.TextureOffsetsX.All(o => o.Y == 0) && blur.TextureOffsetsY.All(o => o.X == 0));

            // Called with nulls, the blur must fail with InvalidOperationException in particular,
            // not with any other exception.
            Assert.Throws<InvalidOperationException>(() => blur.PerformGaussianBlur(null, null, null, null));
        }

        static Particles NewParticles(Game game)
        {
            ResourceManager resources = new ResourceManager("DXScreensaver.Resource1", typeof(Screensaver).Assembly);
            // The content manager looks assets up in the embedded resource set named on the line
            // above.
            return new Particles(new ResourceContentManager(game.Services, resources), new GraphicsDeviceManager(game), new GaussianBlur(), false);
        }

        static void Tick(Particles particles, double seconds)
        {
            particles.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds)));
        }

        [Fact]
        public void ParticlesSpawnEveryOtherUpdateAndLiveLongerTheSlowerTheyRise()
        {
            using (Game game = new Game())
            {
                Particles particles = NewParticles(game);
                // Four updates move the clock to 0.25, 0.5, 0.75 and 1.0, and particles are born
                // only on the second and fourth.
                for (int i = 0; i < 4; i++) Tick(particles, 0.25);
                Assert.Equal(new[] { 0.5f, 1.0f }, particles.activeParticles.Select(p => p.birthdate));
                foreach (Particle p in particles.activeParticles)
                {
                    Assert.InRange(p.vel, 80f + 50f * p.velScale, 80f + 70f * p.velScale);
                    // velScale maps depth from −1000..1000 onto 0..1, so Z = 0 gives 0.5.
                    Assert.Equal((p.pos.Z + 1000f) / 2000f, p.velScale, 5);
                    // Lifetime is 3 + (1 − vel ÷ 280) × 20 seconds: a speed of 140 gives 3 + 0.5 ×
                    // 20 = 13.
                    Assert.Equal(3 + (1 - p.vel / 280) * 20, p.expires - p.birthdate, 3);
                    // Fading starts at 80 % of the lifetime, 10.4 s into a 13 s life.
                    Assert.Equal((p.expires - p.birthdate) * 0.8f, p.fades, 3);
                }

                // Past their expiry both are culled, on an update that spawns nothing.
                Tick(particles, 20);
                Assert.Empty(particles.activeParticles);
            }
        }

        [Fact]
        public void AParticleWhoseExpiryWrappedPast10000IsKeptUntilTheClockWrapsToo()
        {
            using (Game game = new Game())
            {
                Particles particles = NewParticles(game);
                Tick(particles, 9990);
                Tick(particles, 5);
                Particle born = particles.activeParticles.Single();
                Assert.Equal(9995f, born.birthdate);
                // Speed lies between 80 and 150, so the lifetime lies between 3 + (130 ÷ 280) × 20
                // ≈ 12.29 and 3 + (200 ÷ 280) × 20 ≈ 17.29, and 9995 plus that, less 10000, gives
                // an expiry of about 7.29 to 12.29.
                Assert.InRange(born.expires, 7.2f, 12.4f);

                // The clock is past the wrapped expiry but not yet wrapped itself.
                Tick(particles, 1);
                Assert.Single(particles.activeParticles);
                // The clock wraps to 0, before the expiry, and a particle is born at 0.
                Tick(particles, 5);
                Assert.Equal(new[] { 9995f, 0f }, particles.activeParticles.Select(p => p.birthdate));
                // Past the expiry only the first goes.
                Tick(particles, born.expires + 0.1);
                Assert.Equal(0f, particles.activeParticles.Single().birthdate);
            }
        }
    }
}
