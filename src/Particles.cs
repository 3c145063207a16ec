/*
 * Runs a depth-layered field of rising 3D particles and composites it to the screen. Update
 * advances a clock that wraps at 10000 seconds, spawns a particle every second call and culls
 * expired ones. RenderParticles then draws each particle into a render target chosen by its Z
 * depth and blurs each target by a different amount. Draw finally stretches those targets over the
 * screen with additive blending. Calling RenderParticles before Draw matters because Draw only
 * reads the targets. In performance mode only two layers exist instead of four.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace DXScreensaver
{
    public class Particles
    {
        /// <summary>
        /// Nine loaded models; a particle's type is an index into this list.
        /// </summary>
        List<Model> particleTypes;
        public List<Particle> activeParticles;
        /// <summary>
        /// Square layer targets sized from the back-buffer height, not its width; Draw stretches
        /// them to the full screen, so smaller targets come out softer.
        /// </summary>
        private RenderTarget2D foreground;
        private RenderTarget2D middleground;
        private RenderTarget2D middlesharpground;
        private RenderTarget2D farground;
        /// <summary>
        /// The by2, by3 and by4 targets are the intermediate buffers the blur passes use for their
        /// matching layers.
        /// </summary>
        private RenderTarget2D by2target;
        private RenderTarget2D by3target;
        private RenderTarget2D by4target;
        GraphicsDevice device;
        GraphicsDeviceManager graphics;
        GaussianBlur blur;

        int width;
        int height;
        /// <summary>
        /// Seconds since start, wrapped back to 0 at 10000; particle birth and expiry times use the
        /// same wrapped scale.
        /// </summary>
        float currentTime;

        System.Random RNG;

        public bool performance = false;
        public bool gammacorrect = true;

        /// <summary>
        /// Counts Update calls; a particle is spawned when it reaches tickerValue, so with 2 that
        /// is every second frame.
        /// </summary>
        int ticker = 0;
        int tickerValue = 2;

        Vector3 lightDir = Vector3.Normalize(new Vector3(0.4f, 1.0f, 0.4f));

        public Particles(ContentManager content, GraphicsDeviceManager graphicsDeviceManager, GaussianBlur gaussianBlur, bool performance)
        {
            this.performance = performance;

            particleTypes = new List<Model>();
            device = graphicsDeviceManager.GraphicsDevice;
            graphics = graphicsDeviceManager;
            this.blur = gaussianBlur;
            RNG = new System.Random();

            particleTypes.Add(content.Load<Model>("particle01"));
            particleTypes.Add(content.Load<Model>("particle02"));
            particleTypes.Add(content.Load<Model>("particle03"));
            particleTypes.Add(content.Load<Model>("particle04"));
            particleTypes.Add(content.Load<Model>("particle05"));
            particleTypes.Add(content.Load<Model>("particle06"));
            particleTypes.Add(content.Load<Model>("particle07"));
            particleTypes.Add(content.Load<Model>("particle08"));
            particleTypes.Add(content.Load<Model>("particle09"));

            width = graphics.PreferredBackBufferWidth;
            height = graphics.PreferredBackBufferHeight;

            // Non-performance sizes for a 1080-pixel-high screen: 308, 720 and 1080 pixels square.
            // Performance mode uses 270 and 540 instead.
            int oneover4res = (int)(height / 3.5f);
            int oneover3res = (int)(height / 1.5f);
            int halfres = (int)(height / 1.0f);

            if (performance)
            {
                oneover4res = height / 4;
                halfres = height / 2;
            }

            middlesharpground = new RenderTarget2D(device, halfres, halfres);
            by2target = new RenderTarget2D(device, halfres, halfres);
            by4target = new RenderTarget2D(device, oneover4res, oneover4res);
            foreground = new RenderTarget2D(device, oneover4res, oneover4res);
            // In performance mode middleground, farground and by3target stay null, and both render
            // methods skip every use of them.
            if (!performance)
            {
                middleground = new RenderTarget2D(device, oneover3res, oneover3res);
                farground = new RenderTarget2D(device, oneover3res, oneover3res);
                by3target = new RenderTarget2D(device, oneover3res, oneover3res);
                by2target = new RenderTarget2D(device, halfres, halfres);
            }

            activeParticles = new List<Particle>();
        }

        public void Update(GameTime gameTime)
        {

            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The wrap keeps float precision from degrading as the clock grows, and
            // calcTimePassedFrom and CullParticles both account for it.
            if (currentTime >= 10000f) currentTime = 0;

            CreateParticles();
            CullParticles();
        }

        /// <summary>
        /// Returns a particle's age across the wrap. For example, with birth 9990 and current time
        /// 5, the current time becomes 10005 and the age is 15.
        /// </summary>
        private float calcTimePassedFrom(float birthdate)
        {
            float currentTime = this.currentTime;
            if (currentTime < birthdate) currentTime += 10000f;
            return currentTime - birthdate;
        }

        private float RandomFloat(float from, float to)
        {
            return (float)RNG.NextDouble() * (to - from) + from;
        }

        private void CreateParticles()
        {
            ticker++;
            if (ticker == tickerValue)
            {
                activeParticles.Add(newParticle(300, -300, 1000, -1000, -800));
                ticker = 0;
            }
        }

        private void CullParticles()
        {
            // A particle is removed once the clock passes its expiry. If the expiry wrapped below
            // the birthdate, the clock must also have wrapped. For example, with birth 9995 and
            // expires 5, a clock of 9998 keeps the particle because 9998 is not below 9995. A
            // clock of 6 removes it.
            activeParticles.RemoveAll(
                particle =>
                    currentTime >= particle.expires
                    && (!(particle.expires < particle.birthdate) || currentTime < particle.birthdate)
            );
        }

        /// <summary>
        /// The "z" bounds set the depth (pos.Z), and "y" sets the starting height (pos.Y).
        /// Particles rise from there along Y.
        /// </summary>
        private Particle newParticle(float xupper, float xlower, float zupper, float zlower, float y)
        {
            Particle newParticle = new Particle();

            newParticle.type = RNG.Next(particleTypes.Count);

            newParticle.pos.X = RandomFloat(xlower, xupper);
            newParticle.pos.Z = RandomFloat(zlower, zupper);
            newParticle.pos.Y = y;

            // With Z in [-1000, 1000] velScale runs from 0 to 1. Nearer particles (higher Z; the
            // camera sits at Z 2500) therefore rise faster: vel ranges from 80 at the back up to
            // 150 at the front.
            newParticle.velScale = (newParticle.pos.Z + 1000f) / 2000f;
            newParticle.vel = 80f + (RandomFloat(50f, 70f) * newParticle.velScale);
            newParticle.rotX = RandomFloat(-180, 180);
            newParticle.rotY = RandomFloat(-180, 180);
            newParticle.rotXvel = RandomFloat(-10, 10);
            newParticle.rotYvel = RandomFloat(-10, 10);
            newParticle.birthdate = currentTime;
            // Lifetime shrinks as speed grows. vel 80 gives 3 + (1 - 80/280) * 20 ≈ 17.3 s, while
            // vel 150 gives ≈ 12.3 s.
            newParticle.expires = currentTime + 3 + (1 - newParticle.vel / 280) * 20;
            // fades is 80% of the lifetime and is measured as an age, not a clock time, so it is
            // computed before the expiry wraps.
            newParticle.fades = (newParticle.expires - newParticle.birthdate) * 0.8f;
            if (newParticle.expires >= 10000f) newParticle.expires -= 10000f;
            newParticle.scale = RandomFloat(0.3f, 2f);
            newParticle.flip = RNG.Next(2) == 0;

            return newParticle;
        }

        public void RenderParticles(SpriteBatch spriteBatch)
        {
            // In performance mode farground is null, so this call targets the back buffer and
            // clears it. The branch below then redraws into its own targets.
            device.SetRenderTarget(farground);
            device.Clear(Color.Black);

            if (!performance)
            {
                foreach (Particle particle in activeParticles)
                {
                    // The layer bins are Z < -500, [-500, 0), [0, 500) and >= 500. Together they
                    // cover every Z exactly once.
                    if (particle.pos.Z < -500)
                        DrawModel(particle);
                }

                device.SetRenderTarget(middlesharpground);
                device.Clear(Color.Black);

                foreach (Particle particle in activeParticles)
                {
                    if (particle.pos.Z < 0 && particle.pos.Z >= -500)
                        DrawModel(particle);
                }

                device.SetRenderTarget(middleground);
                device.Clear(Color.Black);

                foreach (Particle particle in activeParticles)
                {
                    if (particle.pos.Z < 500 && particle.pos.Z >= 0)
                        DrawModel(particle);
                }

                device.SetRenderTarget(foreground);
                device.Clear(Color.Black);

                foreach (Particle particle in activeParticles)
                {
                    if (particle.pos.Z >= 500)
                        DrawModel(particle);
                }

                // Each blur pass rebuilds the kernel and offsets for its layer before running. The
                // offsets use the size of the intermediate target, which is created at the same
                // size as the layer being blurred.
                blur.ComputeKernel(7, 2);
                blur.ComputeOffsets(by3target.Width, by3target.Height);
                blur.PerformGaussianBlur(farground, by3target, farground, spriteBatch);
                blur.ComputeKernel(5, 1);
                blur.ComputeOffsets(by3target.Width, by3target.Height);
                blur.PerformGaussianBlur(middleground, by3target, middleground, spriteBatch);
                blur.ComputeKernel(7, 1);
                blur.ComputeOffsets(by4target.Width, by4target.Height);
                blur.PerformGaussianBlur(foreground, by4target, foreground, spriteBatch);
                blur.ComputeKernel(4, 2);
                blur.ComputeOffsets(by2target.Width, by2target.Height);
                blur.PerformGaussianBlur(middlesharpground, by2target, middlesharpground, spriteBatch);
            }
            else
            {

                // Performance mode merges the back layers into middlesharpground and the front
                // layers into foreground, splitting at Z = 0.
                device.SetRenderTarget(middlesharpground);
                device.Clear(Color.Black);

                foreach (Particle particle in activeParticles)
                {
                    if (particle.pos.Z < 0)
                        DrawModel(particle);
                }

                device.SetRenderTarget(foreground);
                device.Clear(Color.Black);

                foreach (Particle particle in activeParticles)
                {
                    if (particle.pos.Z >= 0)
                        DrawModel(particle);
                }

                blur.ComputeKernel(4, 2);
                blur.ComputeOffsets(by2target.Width, by2target.Height);
                blur.PerformGaussianBlur(middlesharpground, by2target, middlesharpground, spriteBatch);
                blur.ComputeKernel(7, 1);
                blur.ComputeOffsets(by4target.Width, by4target.Height);
                blur.PerformGaussianBlur(foreground, by4target, foreground, spriteBatch);
            }

            // Restores the back buffer so Draw's sprites reach the screen.
            device.SetRenderTarget(null);

                
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // middlesharpground is shifted left by 1% of the width and scaled up 2% so it still
            // covers the screen. On a 1920-wide screen it spans from -19.2 to 1939.2 pixels.
            float distance = width * 0.01f;

            // Additive blending sums the layers, so the tint colours set each layer's brightness.
            // Every sprite uses depth 0, so the sort mode does not reorder them.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.Additive);
            spriteBatch.Draw(middlesharpground, new Vector2(-distance, 0), null, Color.Gray, 0f, Vector2.Zero, new Vector2(width * 1.02f / middlesharpground.Width, height * 1.02f / middlesharpground.Height), SpriteEffects.None, 0f);
            spriteBatch.Draw(foreground, Vector2.Zero, null, Color.White, 0f, Vector2.Zero, new Vector2(width / (float)foreground.Width, height / (float)foreground.Height), SpriteEffects.None, 0f);
            if (!performance)
            {
                spriteBatch.Draw(middleground, Vector2.Zero, null, Color.LightGray, 0f, Vector2.Zero, new Vector2(width / (float)middleground.Width, height / (float)middleground.Height), SpriteEffects.None, 0f);
                spriteBatch.Draw(farground, Vector2.Zero, null, Color.DarkGray, 0f, Vector2.Zero, new Vector2(width / (float)farground.Width, height / (float)farground.Height), SpriteEffects.None, 0f);
                // In non-performance mode foreground is added a second time, on top of its earlier
                // White pass, tinted Gray.
                spriteBatch.Draw(foreground, Vector2.Zero, null, Color.Gray, 0f, Vector2.Zero, new Vector2(width / (float)foreground.Width, height / (float)foreground.Height), SpriteEffects.None, 0f);
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Draws one particle into the current render target, deriving its position, spin and fade
        /// from its age rather than from stored per-frame state.
        /// </summary>
        private void DrawModel(Particle particle)
        {
            float timePassedFrom = calcTimePassedFrom(particle.birthdate);
            // Particles only move along Y, rising at vel units per second from their spawn height.
            Vector3 modelPosition = new Vector3(particle.pos.X, particle.pos.Y + particle.vel * timePassedFrom, particle.pos.Z);
            float rotX = particle.rotX + particle.rotXvel * timePassedFrom;
            float rotY = particle.rotY + particle.rotYvel * timePassedFrom;
            float alpha = 1.0f;

            float toFade = timePassedFrom;
            // Alpha falls from 1 to 0 over 0.25 * fades after fades is reached. Since fades is 80%
            // of the lifetime, the fade ends exactly at expiry. For a 17.3 s life, fading starts
            // at 13.8 s and lasts 3.5 s.
            if (toFade >= particle.fades)
            {
                toFade -= particle.fades;
                alpha = 1 - toFade / (particle.fades * 0.25f);
            }

            Model myModel = particleTypes[particle.type];
            Matrix[] transforms = new Matrix[myModel.Bones.Count];
            // The fixed aspect ratio ignores the target's real shape. The square targets are then
            // stretched to the screen's proportions in Draw.
            float aspectRatio = 0.66f;

            if (!performance)
                device.BlendState = BlendState.AlphaBlend;
            else
                device.BlendState = BlendState.Additive;
            device.RasterizerState = RasterizerState.CullNone;
            device.DepthStencilState = DepthStencilState.Default;

            // Bone transforms are copied every draw and indexed by each mesh's parent bone below.
            myModel.CopyAbsoluteBoneTransformsTo(transforms);

            Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(20.0f), aspectRatio, 1.0f, 10000.0f);
            // The camera sits 2500 units out on +Z looking at the origin. Spawn depths of -1000 to
            // 1000 therefore lie between 1500 and 3500 units away.
            Matrix view = Matrix.CreateLookAt(new Vector3(0.0f, 50.0f, 2500.0f), Vector3.Zero, Vector3.Up);

            Matrix modelRotation = Matrix.CreateRotationX(MathHelper.ToRadians(rotX)) *
                                   Matrix.CreateRotationY(MathHelper.ToRadians(rotY));

            // A negative X scale mirrors half of the particles, chosen by the random flip, giving
            // more visual variety from the nine models.
            Matrix modelMirror = Matrix.CreateScale(particle.flip ? -particle.scale : particle.scale, particle.scale, particle.scale);
            

            foreach (ModelMesh mesh in myModel.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.LightingEnabled = true;
                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight0.Direction = lightDir;
                    if (!performance)
                        effect.DirectionalLight0.DiffuseColor = new Vector3(0.1f, 0.1f, 0.1f);
                    else
                        effect.DirectionalLight0.DiffuseColor = new Vector3(0.3f, 0.3f, 0.3f);
                    effect.DirectionalLight0.SpecularColor = Vector3.Zero;
                    effect.DirectionalLight1.Enabled = false;
                    effect.DirectionalLight2.Enabled = false;
                    if (gammacorrect)
                        effect.DiffuseColor = new Vector3(0.767f, 0.5f, 0.1449f) * alpha;
                    else
                        effect.DiffuseColor = new Vector3(0.867f, 0.4f, 0.0449f) * alpha;
                    effect.SpecularPower = 0.8f;
                    effect.SpecularColor = Vector3.One;
                    effect.AmbientLightColor = new Vector3(0.02f, 0.02f, 0.02f);
                    effect.EmissiveColor = Vector3.Zero;
                    effect.View = view;
                    effect.Projection = projection;
                    // The order applies scale and mirror first, then spin, then the mesh's bone
                    // transform, and finally the move to the particle's position.
                    effect.World = modelMirror * modelRotation * transforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(modelPosition);
                }
                mesh.Draw();
            }

            
        }
    }
}
