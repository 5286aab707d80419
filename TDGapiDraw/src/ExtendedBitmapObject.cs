/*
 * Draws a texture at a per-axis scale: Width and Height report the base size times Scale, cut to
 * whole pixels, and Draw blits onto the back buffer without using its graphics argument.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Windows;using System.Windows.Forms;using System.Text;using GapiDrawNet;using System.Drawing;using PrivoRio;using TDMaths;using System.Diagnostics;using Microsoft.WindowsCE.Forms;
namespace TDGapiDraw
{
	public class ExtendedBitmapObject:TextureObject
	{
		public Vector2 Scale{get {return scale_;}set {scale_=value;invScale_=new Vector2(1/scale_.X,1/scale_.Y);}}
		Vector2 scale_=new Vector2(1,1);
		Vector2 invScale_=new Vector2(1,1);
		public override int Width{get {return (int)(Scale.X*base.Width);}}
		public override int Height{get {return (int)(Scale.Y*base.Height);}}
		public ExtendedBitmapObject(SceneManager sceneManager,Texture texture,Vector2 scale):base(sceneManager,texture){Scale=scale;}
		public override void Draw(GraphicsSystem graphics,ref GDRect destRect,ref GDRect srcRect)
		{
			// Source edges arrive in scaled units and are divided back, so at Scale (2,2) a Left
			// of 64 becomes texture pixel 32; as srcRect is passed by ref, the caller's rectangle
			// keeps these new edges.
			srcRect.Left=(int)(srcRect.Left*invScale_.X);
			srcRect.Right=(int)(srcRect.Right*invScale_.X);
			srcRect.Top=(int)(srcRect.Top*invScale_.Y);
			srcRect.Bottom=(int)(srcRect.Bottom*invScale_.Y);
			GraphicsSystem.BackBuffer.Blt((Rectangle)destRect,Texture.Surface,(Rectangle)srcRect);
		}
	}
}
