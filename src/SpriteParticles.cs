/*
 * Keeps a fixed ring buffer of particles on a clock that resets every 17 seconds. Update spawns
 * about one particle per update at one of two opposite points and moves each live particle along Z
 * toward the camera. RenderParticles projects every live particle to the screen, draws them
 * additively into a half-resolution target, and blurs that into blur through the shared
 * GaussianBlur. Draw then stretches blur over the viewport through the blur effect, so calls
 * should go Update, RenderParticles, then Draw.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO.Compression;

namespace DXScreensaver
{
	/// <summary>
	/// Times in this struct (birthdate, expires, fades) are in seconds on the owner's particle
	/// clock, which wraps at 10000 seconds in Particles and every 17 seconds in SpriteParticles.
	/// </summary>
	public struct Particle
	{
		public int type;
		public Vector3 pos;
		/// <summary>
		/// fades is the grow-in span: a particle's size rises from 10% to 100% of scale over its
		/// first fades seconds. velScale then adds to its speed factor.
		/// </summary>
		public float vel,rotY,rotX,rotYvel,rotXvel,scale,birthdate,expires,fades,velScale;
		public bool flip;
	}

	class SpriteParticles
	{
		Texture2D particle01,particle02,particle03,particle04,particle05,particle06,particle07,particle08,particle09;
		RenderTarget2D renderTarget,blur,blurTemp;
		SpriteBatch spriteBatch;
		GraphicsDeviceManager graphics;
		Particle[] pList;
		int pMax;
		/// <summary>
		/// oldest is the next slot to overwrite, and iter counts how many times the buffer has
		/// wrapped.
		/// </summary>
		int oldest = 0, iter = 0;
		float newPartTime = 0.3f;
		float waitPartTime = 0;
		float gameTime = 0;
		Random rnd;
		
		float curRot = 0;
		bool curFlip = false;
		int curType = 0;

		GaussianBlur gb;

		/// <summary>
		/// All three targets are the back buffer size divided by this, e.g. 960x540 for a 1920x1080
		/// screen.
		/// </summary>
		int renderScale = 2;
		public bool gammacorrect = false;


		float cam;
		float angle;

		GraphicsDevice GraphicsDevice { get { return graphics.GraphicsDevice; } }

		public SpriteParticles(ContentManager Content, GraphicsDeviceManager graphics, GaussianBlur gauss, bool perf)
		{
			this.graphics = graphics;
			// 350 particle slots, or 175 in performance mode.
			pMax = 350 / (perf ? 2 : 1);
			pList = new Particle[pMax];
			rnd = new Random(Environment.TickCount);
			particle01 = Content.Load<Texture2D>("particle01");
			particle02 = Content.Load<Texture2D>("particle02");
			particle03 = Content.Load<Texture2D>("particle03");
			particle04 = Content.Load<Texture2D>("particle04");
			particle05 = Content.Load<Texture2D>("particle05");
			particle06 = Content.Load<Texture2D>("particle06");
			particle07 = Content.Load<Texture2D>("particle07");
			particle08 = Content.Load<Texture2D>("particle08");
			particle09 = Content.Load<Texture2D>("particle09");

			gb = gauss;
			spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
			renderTarget = new RenderTarget2D(graphics.GraphicsDevice, graphics.PreferredBackBufferWidth / renderScale, graphics.PreferredBackBufferHeight / renderScale);
			blur = new RenderTarget2D(graphics.GraphicsDevice, graphics.PreferredBackBufferWidth / renderScale, graphics.PreferredBackBufferHeight / renderScale);
			blurTemp = new RenderTarget2D(graphics.GraphicsDevice, graphics.PreferredBackBufferWidth / renderScale, graphics.PreferredBackBufferHeight / renderScale);
		}

		/// <summary>
		/// GetBirthdate picks a birth time in the spawn window that starts now. It retries until the
		/// result is neither negative nor past the end of that window.
		/// </summary>
		float GetBirthdate()
		{
			float result;
			do
			{
				// Once MakeParticle has set waitPartTime to 0.1, the random term is zero and the
				// result is exactly gameTime. Only the first call, with waitPartTime 0, can land
				// up to 0.1 s before now.
				result = gameTime + (float)rnd.NextDouble() * (waitPartTime - 0.1f);
				for(int a = 0; a < pMax;a++) 
				{
					if(result >= pList[a].birthdate && result < pList[a].expires) break;
					if(a == pMax - 1)
					{
						if(result >= 15 && result < 17) break;
						if(result >= 22 && result < 24) break;
						if(result >= 26 && result < 28) break;
					}
				}
			} while (result < 0 || result > waitPartTime + gameTime);
			return result;
		}

		public void MakeParticle()
		{
			// Only the very first particle gets a random angle; each later one adds π, so spawns
			// alternate between two opposite points on a 1280-radius circle at z = 110.
			if(oldest == 0 && iter == 0) angle = (float)rnd.NextDouble() * MathHelper.Pi * 2; else angle += MathHelper.Pi;
			pList[oldest].pos.X = 1280 * (float)Math.Cos(angle);
			pList[oldest].pos.Y = 1280 * (float)Math.Sin(angle);
			pList[oldest].pos.Z = 110;
			pList[oldest].flip = rnd.Next(100) > 50;
			pList[oldest].birthdate = GetBirthdate();
			waitPartTime = 0.1f;
			pList[oldest].vel = 9.0f + (float)rnd.NextDouble() * 2.0f;
			pList[oldest].velScale = 0;
			pList[oldest].fades = (float)(rnd.NextDouble() * 0.15 + 0.35);
			// Lifetime = vel·250·0.45/1920 + fades; e.g. vel 10 and fades 0.4 give about 0.586 +
			// 0.4 ≈ 0.99 s.
			pList[oldest].expires = pList[oldest].birthdate + pList[oldest].vel * (110.0f + 140.0f) * 0.45f / 1920.0f + pList[oldest].fades;
			pList[oldest].type = rnd.Next(9);
			pList[oldest].rotY = MathHelper.PiOver2 + (float)(rnd.NextDouble() - 0.5f ) * MathHelper.Pi * 0.25f;
			pList[oldest].rotX = MathHelper.PiOver2 + (float)(rnd.NextDouble() - 0.5f ) * MathHelper.Pi * 0.25f;
			pList[oldest].rotXvel = (float)(rnd.NextDouble() - 0.5f ) * 0.3f;
			pList[oldest].rotYvel = (float)(rnd.NextDouble() - 0.5f ) * 0.3f;

			pList[oldest].scale = 0.3f + (float)rnd.NextDouble() * 0.3f;
			// When the buffer wraps, the oldest slot is overwritten even if that particle is still
			// alive.
			if((++oldest) >= pMax)
			{
				oldest = 0;
				iter++;
			}
		}

		public void Update(GameTime gameTime)
		{
			
			// Elapsed time is replaced by a fixed 1/60 s, so motion and the particle clock advance
			// per update, not per real second.
			gameTime = new GameTime(gameTime.TotalGameTime, TimeSpan.FromSeconds(0.01666666f)); 
			this.gameTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
			// With waitPartTime at 0.1, once the clock passes 0.1 s this spawns a particle on
			// every update, and only slightly less often just after a reset.
			if(this.gameTime + (float)rnd.NextDouble() * 2.0f > waitPartTime)
			{
				MakeParticle();
			}

			for(int a = 0;a < pMax;a++)
			{
				if(pList[a].birthdate <= this.gameTime && pList[a].expires > this.gameTime)
				{
					UpdateParticle(a, gameTime);
				}
			}
			// At 17 s the clock returns to 0, and lifetimes running past 17 are cut to between 17
			// and 17.99. Their birthdates now lie ahead of the clock, so they stop updating and
			// drawing.
			if(this.gameTime >= 17.0f)
			{
				this.gameTime = 0;
				for(int a = 0; a < pMax;a++) 
				{
					if(pList[a].expires > 17.0f) pList[a].expires = rnd.Next(100) * 0.01f + 17.0f;
				}
			}
		}

		public void UpdateParticle(int p,GameTime gameTime)
		{
			float ct = MathHelper.Min(this.gameTime - pList[p].birthdate, pList[p].fades);
			
			float item_scale = pList[p].scale * (0.1f + 0.9f * ct / (pList[p].fades));
			float size = 280 * ((float)graphics.GraphicsDevice.Viewport.Width / graphics.PreferredBackBufferWidth) * pList[p].vel / 15;

			// After growing in, velScale rises each update by 0.5·vel/(4·size); with size =
			// 280·vel/15 that is about 0.0067 regardless of vel. RenderParticle adds the same step
			// again when it draws.
			if(ct == pList[p].fades)
			{
				pList[p].velScale += 0.5f * pList[p].vel / (size * 4f);
				item_scale *= 0.5f;
			}
			float speed = 1.0f + pList[p].velScale;

			// Each update moves z by vel·dt·6.9·speed·1.793; e.g. vel 10, dt 1/60 and speed 1 give
			// about 2.06 units.
			pList[p].pos = pList[p].pos + pList[p].vel * new Vector3(0,0,(float)gameTime.ElapsedGameTime.TotalSeconds * 6.9f * speed) * 1.793f;
			// The ±rotYvel terms cancel, leaving a spin of rotYvel·10·ct/(ct+2) per update, which
			// grows with age until ct reaches fades; e.g. ct 0.4 gives 1.67·rotYvel. rotX also
			// gets an extra 0.05·rotXvel.
			pList[p].rotY = pList[p].rotY + pList[p].rotYvel + pList[p].rotYvel * 10 * ct / (ct+2) - pList[p].rotYvel;
			pList[p].rotX = pList[p].rotX + pList[p].rotXvel * 0.05f + pList[p].rotXvel * 10 * ct / (ct+2) - pList[p].rotXvel;
			curFlip = pList[p].flip;
			curRot = pList[p].rotY;
			curType = pList[p].type;
		}

		public void RenderParticles(SpriteBatch b)
		{
			width = GraphicsDevice.Viewport.Width;
			// The width terms cancel, so fov = 2·atan(0.065625) for any screen. For 1920x1080, cam
			// = (864 + 110 + 140) / 0.065625 ≈ 16975.
			float fov = (float)(Math.Atan(width / 1920.0f * 280.0f / width * 0.45f) * 2);
			cam = (float)((width * 0.45f + 110.0f * (GraphicsDevice.Viewport.Height / 1080.0f) + 140.0f) / Math.Tan(fov / 2));

			GraphicsDevice.SetRenderTarget(renderTarget);

			GraphicsDevice.Clear(Color.Black);
			// Sprites are cleared to black, blended additively and sorted by their projected
			// depth, which RenderParticle passes as layer depth.
			spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive);

			for(int a = 0; a < pMax;a++)
			{
				if(pList[a].birthdate <= gameTime && pList[a].expires > gameTime)
				{
					RenderParticle(a, spriteBatch);
				}
			}

			spriteBatch.End();

			gb.graphics = GraphicsDevice;
			// Replaces the kernel on every frame before blurring renderTarget through blurTemp
			// into blur. The render target is then reset so the scene draws to the back buffer.
			gb.ComputeKernel(2 , 0.7f);
			gb.ComputeOffsets(renderTarget.Width, renderTarget.Height);
			gb.PerformGaussianBlur(renderTarget, blurTemp, blur, spriteBatch);
			GraphicsDevice.SetRenderTarget(null);
		}

		public void RenderParticle(int p,SpriteBatch b)
		{
			width = GraphicsDevice.Viewport.Width;
			float ct = MathHelper.Min(gameTime - pList[p].birthdate, pList[p].fades);

			float item_scale = pList[p].scale * (0.1f + 0.9f * ct / pList[p].fades) * 0.8f;
			float size = 280 * ((float)GraphicsDevice.Viewport.Width / width) * pList[p].vel / 15;

			if(ct == pList[p].fades)
			{
				pList[p].velScale += 0.5f * pList[p].vel / (size * 4f);
				item_scale *= 0.5f;
			}
			float speed = 1.0f + pList[p].velScale;
			
			Matrix matScale = Matrix.CreateScale(item_scale, item_scale, item_scale);
			Matrix matWorld = Matrix.CreateRotationY(pList[p].rotY ) * Matrix.CreateRotationX(pList[p].rotX);

			Vector3 vWorldPos = pList[p].pos;
			// The sprite is pushed off its path by up to size/8 in x and item_scale·size/8 in y,
			// driven by its own rotations.
			vWorldPos.X += (float)Math.Sin(pList[p].rotX) * size * 0.125f;
			vWorldPos.Y += (float)Math.Cos(pList[p].rotY) * item_scale * size * 0.125f;
			Matrix matView = Matrix.CreateLookAt(new Vector3(0, 0, cam), Vector3.Zero, Vector3.Up);
			Matrix matProj = Matrix.CreatePerspectiveFieldOfView(0.6f, 1.0f, 1.0f, 1050);
			// Uses a fixed 0.6 field of view, square aspect and depth range 1 to 1050. The camera
			// sits at z = cam looking at the origin, with rotation and scale passed as the world
			// matrix.
			Vector3 vProjPos = GraphicsDevice.Viewport.Project(vWorldPos, matProj, matView, matWorld * matScale);

			float x = vProjPos.X - size / 2;

			Rectangle rct = new Rectangle((int)x, (int)vProjPos.Y, (int)size, (int)size);
			
			Texture2D part;
			// type comes from rnd.Next(9), so it is 0 to 8; the default case falls back to the
			// first texture.
			switch(pList[p].type)
			{
				case 0:
					part = particle01;
					break;
				case 1:
					part = particle02;
					break;
				case 2:
					part = particle03;
					break;
				case 3:
					part = particle04;
					break;
				case 4:
					part = particle05;
					break;
				case 5:
					part = particle06;
					break;
				case 6:
					part = particle07;
					break;
				case 7:
					part = particle08;
					break;
				case 8:
					part = particle09;
					break;
				default:
					part = particle01;
					break;
			}
			
			Vector2 orig = new Vector2(part.Width / 2,part.Height / 2);

			b.Draw
			(
				part,
				rct,
				null,
				new Color(0.8f,0.8f,0.8f,1.0f),
				pList[p].rotY,
				orig,
				pList[p].flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None,
				vProjPos.Z
			);
		}

		/// <summary>
		/// Set from the viewport width at the start of both render methods.
		/// </summary>
		int width;

		public void Draw(SpriteBatch b)
		{
			spriteBatch.Begin(SpriteSortMode.BackToFront
				, BlendState.Additive, null, null, null, gb.effect);
			/* Pass in the alpha blended scene with all its details every frame */
			gb.effect.Parameters["weights"].SetValue(gb.Kernel);
			// The effect keeps the vertical offsets from the last PerformGaussianBlur, since
			// nothing resets them here. The tint is 0.2 when gammacorrect is set and 0.7
			// otherwise.
			gb.effect.Parameters["scene"].SetValue(renderTarget);
			spriteBatch.Draw(blur, new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height)
				, gammacorrect ? new Color(0.20f, 0.20f, 0.20f, 1.0f) : new Color(0.70f, 0.70f, 0.70f, 1.0f));
			spriteBatch.End();
		}
	}
}
