/*
 * Holds the shared state of the graphics layer: the display and its back buffer, a keyed cache of
 * textures, a list of bitmap fonts, the screen scale factors and the camera with its limits.
 * Constructing an instance opens the display on a form's window. After that, textures and fonts
 * are loaded into the shared stores and later looked up by id or by index. Texture loading prefers
 * the file set whose scale is nearest the screen scale, and falls back to the base files resized
 * to fit. Each frame, Update advances the scene manager, Draw renders each render queue and then
 * any queued batches, and Present flips the back buffer; the draw helpers multiply logical
 * coordinates by the width and height scales before touching the back buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GapiDrawNet;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using TDMaths;
using PrivoRio;


namespace TDGapiDraw
{
    public class GraphicsSystem : IDisposable
    {
        /// <summary>
        /// Directory the executing assembly was loaded from; every texture and font file name is
        /// resolved against it.
        /// </summary>
        public static string Path = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);

        /// <summary>
        /// Valid only while the display is open, because Dispose sets Display to null.
        /// </summary>
        public static GapiSurface BackBuffer { get { return Display.BackBuffer; } }

        public static SceneManager SceneManager;
        /// <summary>
        /// Every loaded texture, keyed by id. SortedList.Add throws on a duplicate id, so an id
        /// must be unloaded before it can be loaded again. Dispose and the unload methods release
        /// the surfaces held here.
        /// </summary>
        public static SortedList<string, Texture> sharedSurfaces_ = new SortedList<string, Texture>();

        private static float widthScale_ = 1f;
        private static float heightScale_ = 1f;
        /// <summary>
        /// Setting either scale also sets RequireScaling, which makes LoadTexture resize even the
        /// textures found in the chosen prefixed set.
        /// </summary>
        public static float WidthScale { get { return widthScale_; } set { widthScale_ = value; RequireScaling = true; } }
        public static float HeightScale { get { return heightScale_; } set { heightScale_ = value; RequireScaling = true; } }

        // defines the area that the camera cannot scroll beyond, top left corner is <0,0>,
        // bottom right corner is the size of the image of the game map, etc.
        public static Vector3 CameraPosition = Vector3.Empty;
        /// <summary>
        /// Both positions are in logical, unscaled units and are clamped by LimitCamera. Relative
        /// draws subtract CameraPosition before applying the screen scale.
        /// </summary>
        public static Vector3 CameraDesiredPosition = Vector3.Empty;
        public static Vector2 TopLeftLimit;
        public static Vector2 BottomRightLimit;

        /// <summary>
        /// Fonts are addressed by their index in this list, as returned by LoadFont; an index stays
        /// valid until Dispose clears the list.
        /// </summary>
        private static List<GapiBitmapFont> fonts_ = new List<GapiBitmapFont>();
        public static GapiBitmapFont SystemFontBorder { get { return Display.SystemFontBorder; } }
        private static GapiDisplay Display;
        /// <summary>
        /// Prefix of the texture set chosen by AddTextureResolutionSet; LoadTexture and
        /// LoadAlphaTexture try it first.
        /// </summary>
        private static string filePrefix_ = "";
        public static bool RequireScaling;

        /// <summary>
        /// Scale of the chosen texture set relative to the base art. It starts at 1 and is replaced
        /// each time a closer set is registered.
        /// </summary>
        public static Vector2 DefaultTextureScale = new Vector2(1,1);

        /// <summary>
        /// Defines where the camera is allowed to move
        /// </summary>
        /// <param name="topleft">The topleft corner of the board (usually <0,0>)</param>
        /// <param name="bottomright">The width and height of the board</param>
        public static void SetCameraLimits(Vector2 topleft, Vector2 bottomright)
        {
            TopLeftLimit = topleft;
            BottomRightLimit = bottomright;
        }

        /// <summary>
        /// Clamps the current and the desired camera position into the rectangle from TopLeftLimit
        /// to BottomRightLimit, one axis at a time. For example, with limits &lt;0,0&gt; and
        /// &lt;800,600&gt;, a position of &lt;-5,700&gt; becomes &lt;0,600&gt;. The bottom-right
        /// checks run last, so they win if the limits overlap.
        /// </summary>
        public static void LimitCamera()
        {
            if (CameraPosition.X < TopLeftLimit.X)
                CameraPosition.X = TopLeftLimit.X;
            if (CameraPosition.Y < TopLeftLimit.Y)
                CameraPosition.Y = TopLeftLimit.Y;
            if (CameraPosition.X > BottomRightLimit.X)
                CameraPosition.X = BottomRightLimit.X;
            if (CameraPosition.Y > BottomRightLimit.Y)
                CameraPosition.Y = BottomRightLimit.Y;

            if (CameraDesiredPosition.X < TopLeftLimit.X)
                CameraDesiredPosition.X = TopLeftLimit.X;
            if (CameraDesiredPosition.Y < TopLeftLimit.Y)
                CameraDesiredPosition.Y = TopLeftLimit.Y;
            if (CameraDesiredPosition.X > BottomRightLimit.X)
                CameraDesiredPosition.X = BottomRightLimit.X;
            if (CameraDesiredPosition.Y > BottomRightLimit.Y)
                CameraDesiredPosition.Y = BottomRightLimit.Y;
        }

        public GraphicsSystem(Form form) : this(form, new SceneManager(20)) { }
        public GraphicsSystem(Form form, SceneManager sceneManager)
        {
            // The scene manager and the display are static, so a second GraphicsSystem replaces
            // the ones that every static helper and CreateGraphicsObject use.
            GraphicsSystem.SceneManager = sceneManager;

            Display = new GapiDisplay();
            // The display takes the form's size at construction time; a later resize of the form
            // is not picked up here.
            Display.OpenDisplay(
                (OpenDisplayOptions)256,
                form.Handle, //pass in a window handle
                form.Width, //give it a width
                form.Height //and a height
                );
            Display.BackBuffer.SetClipper();
        }

        /// <summary>
        /// Runs Dispose when it was never called explicitly; an explicit Dispose suppresses this
        /// finalizer.
        /// </summary>
        ~GraphicsSystem()
        {
            this.Dispose();
        }

        /// <summary>
        /// Registers an available texture set and keeps it only if it is at least as close to the
        /// current screen scale, on both axes, as the set chosen so far. Example: with both scales
        /// at 1.5 and the default &lt;1,1&gt;, a set at &lt;2,2&gt; is 0.5 away on each axis, equal
        /// to the default, so it is taken; a later set at &lt;1.5,1.5&gt; is 0 away and replaces
        /// it. Ties go to the later call, so the scales must be set before any sets are registered.
        /// </summary>
        public void AddTextureResolutionSet(string filePrefix, Vector2 scale)
        {
            if (Math.Abs(WidthScale - scale.X) <= Math.Abs(WidthScale - DefaultTextureScale.X)
                && Math.Abs(HeightScale - scale.Y) <= Math.Abs(HeightScale - DefaultTextureScale.Y))
            {
                filePrefix_ = filePrefix;
                DefaultTextureScale = scale;
            }
        }

        /// <summary>
        /// Batches queued here are drawn after the next render queue in Draw and then cleared, so a
        /// batch must be added again for every frame in which it should appear.
        /// </summary>
        private List<IGraphicsBatch> graphicsBatches_ = new List<IGraphicsBatch>();
        public void AddToBatch(IGraphicsBatch batch)
        {
            graphicsBatches_.Add(batch);
        }

        /// <summary>
        /// Releases all fonts, every cached texture surface and the display. Display is set to null
        /// so that a second call skips CloseDisplay.
        /// </summary>
        public void Dispose()
        {
            foreach (var font in fonts_)
                font.Dispose();
            fonts_.Clear();

            foreach (var texture in sharedSurfaces_.Values)
            {
                if (texture.Surface != null)
                    texture.Surface.Dispose();
                if (texture.AlphaSurface != null)
                    texture.AlphaSurface.Dispose();
            }
            sharedSurfaces_.Clear();

            if (Display != null)
            {
                Display.CloseDisplay();
                Display = null;
            }
            GC.SuppressFinalize(this);
        }

        public static GapiBitmapFont GetFont(int index)
        {
            return fonts_[index];
        }

        /// <summary>
        /// Loads the font image at its stored size, with no texture set and no screen scaling, and
        /// returns the new font's index.
        /// </summary>
        public static int LoadAbsFont(string fileName, Color color, int spacing)
        {
            GapiSurface surface = LoadAbsSizeTexture(fileName);

            return LoadFont(surface, color, spacing);
        }
        /// <summary>
        /// Builds a tinted bitmap font from a source surface whose top-left pixel gives the
        /// transparent colour. The source is first copied unchanged. Rows from 1 downward are then
        /// copied again with the tint colour in the effect structure, so row 0 keeps the untinted
        /// copy. The font is created keyed on that same corner colour, with the given tracking. The
        /// source surface is disposed, so callers must not reuse it.
        /// </summary>
        private static int LoadFont(GapiSurface surface, Color color, int spacing)
        {
            GapiBitmapFont font = new GapiBitmapFont();

            surface.ColorKey = Color.FromArgb(surface.GetPixel(0, 0));
            font.CreateSurface(surface.Width, surface.Height, CreateSurfaceOptions.VIDEOMEMORY);
            var fx = new BltFastFX();
            fx.FXColor1Ref = color.ToColorRef();
            var sr = surface.Bounds;
            font.BltFast(0, 0, surface); //blt the font to the top left of the surface

            sr.Y = 1;
            sr.Height -= 1;
            font.BltFast(0, 1, surface, sr, (BltFastOptions)17, ref fx);

            var fontFX = new FontFX();
            fontFX.Tracking = spacing;
            font.CreateFont(null, Color.FromArgb(surface.GetPixel(0, 0)), CreateFontOptions.CHROMAKEY, ref fontFX);

            surface.Dispose();
            fonts_.Add(font);
            // The returned index is the font's position in fonts_, which GetFont and the int
            // DrawText overloads expect.
            return (fonts_.Count - 1);
        }

        /// <summary>
        /// Loads an RGBA surface and prefers the file from the chosen prefixed set. If that file is
        /// missing, it falls back to the base file and records a texture scale of &lt;1,1&gt;.
        /// Unlike LoadTexture, it never resizes the image.
        /// </summary>
        static Texture LoadAlphaTexture(string fileName, string group)
        {
            Vector2 scale = DefaultTextureScale;
            string path = Helper.GetFileNameWithPrefix(Path, fileName, filePrefix_);
            if (!File.Exists(path))
            {
                scale = new Vector2(1, 1);
                path = System.IO.Path.Combine(Path, fileName);
            }
            GapiRgbaSurface surface = new GapiRgbaSurface(path);
            Texture texture = new Texture(surface, group);
            texture.TextureScale = scale;
            return texture;
        }
        /// <summary>
        /// Caches the texture under id; a duplicate id throws.
        /// </summary>
        public static Texture LoadAlphaTexture(string id, string fileName, string group)
        {
            Texture texture = LoadAlphaTexture(fileName, group);
            return AddAlphaTexture(id, texture);
        }

        public static Texture AddAlphaTexture(string id, Texture texture)
        {
            sharedSurfaces_.Add(id, texture);
            return texture;
        }

        /// <summary>
        /// Produces a copy in which each cell of a numOfCol by numOfRow grid is mirrored in place,
        /// so each frame keeps its position in the sheet. Cell sizes use integer division: a sheet
        /// 100 pixels wide with 3 columns gives 33-pixel cells, and the last pixel column is not
        /// copied.
        /// </summary>
        static GapiSurface CreateMirrorLeftRightTexture(GapiSurface textureToFlip, int numOfCol, int numOfRow)
        {
            int width = textureToFlip.Width;
            int height = textureToFlip.Height;
            int colWidth = width / numOfCol;
            int rowHeight = height / numOfRow;

            GapiSurface textureToProcess = new GapiSurface(width, height);
            BltFX fx = new BltFX();
            GDRect rect = new GDRect();
            for (int i = 0; i < numOfCol; ++i)
            {
                for (int j = 0; j < numOfRow; ++j)
                {
                    rect.Left = i * colWidth;
                    rect.Top = j * rowHeight;
                    rect.Width = colWidth;
                    rect.Height = rowHeight;
                    textureToProcess.Blt(rect, textureToFlip, rect, BltOptions.MIRRORLEFTRIGHT, ref fx);
                }
            }
            return textureToProcess;
        }

        /// <summary>
        /// The mirrored surface is wrapped and cached under id through AddTexture, which throws on
        /// a duplicate id. It then gets a colour key from the supplied pixel coordinates.
        /// </summary>
        public static Texture CreateMirrorLeftRightTexture(string id, Texture textureToFlip, int numOfCol, int numOfRow, string group, int colorKeyX, int colorKeyY)
        {
            GapiSurface newSurface = CreateMirrorLeftRightTexture(textureToFlip.Surface, numOfCol, numOfRow);
            Texture newTexture = AddTexture(id, new Texture(newSurface, group));
            newTexture.SetColorKey(colorKeyX, colorKeyY);
            return newTexture;
        }

        /// <summary>
        /// Resizes by both the screen scale and the extra factors. For example, a 64 by 32 image
        /// with WidthScale 1.5, HeightScale 1 and factors 2 and 1 becomes 192 by 32. Fractional
        /// sizes are truncated toward zero.
        /// </summary>
        private static GapiSurface LoadScaledTexture(string fileName, float widthScale, float heightScale)
        {
            GapiSurface _surface = new GapiSurface(System.IO.Path.Combine(Path, fileName));
            _surface = ResizeTexture(_surface, (int)(WidthScale * _surface.Width * widthScale),
                (int)(HeightScale * _surface.Height * heightScale));
            return _surface;
        }

        public static Texture LoadAbsSizeTexture(string id, string fileName, string group)
        {
            var surface = LoadAbsSizeTexture(fileName);
            return AddTexture(id, new Texture(surface, group));
        }

        /// <summary>
        /// Loads the file at its stored pixel size, ignoring texture sets and the screen scale.
        /// </summary>
        private static GapiSurface LoadAbsSizeTexture(string fileName)
        {
            return new GapiSurface(System.IO.Path.Combine(Path, fileName));
        }

        /// <summary>
        /// Stretches the surface into a new surface of the requested size and disposes the
        /// original, so the caller may use only the returned surface.
        /// </summary>
        private static GapiSurface ResizeTexture(GapiSurface surface, int newWidth, int newHeight)
        {
            GapiSurface surface2 = new GapiSurface(newWidth, newHeight, CreateSurfaceOptions.VIDEOMEMORY);
            surface2.Blt(surface);
            surface.Dispose();
            return surface2;
        }

        /// <summary>
        /// Prefers the file from the chosen texture set and keeps that set's scale. If the file is
        /// missing, it uses the base file with scale &lt;1,1&gt; and always resizes it. When
        /// resizing, each side becomes screen scale times pixel size divided by texture scale.
        /// Example: a 128-pixel-wide image from a set at scale 2 with WidthScale 1.5 becomes 96
        /// pixels, while the same image from the base set becomes 192. Without RequireScaling, a
        /// file from the prefixed set is used at its stored size.
        /// </summary>
        private static Texture LoadTexture(string fileName, string group)
        {
            Vector2 scale = DefaultTextureScale;
            string path = Helper.GetFileNameWithPrefix(Path, fileName, filePrefix_);
            bool requiresScaling = RequireScaling;
            if (!File.Exists(path))
            {
                scale = new Vector2(1, 1);
                path = System.IO.Path.Combine(Path, fileName);
                requiresScaling = true;
            }
            GapiSurface surface = new GapiSurface(path);
            if (requiresScaling)
            {
                //resize texture
                GapiSurface oldSurface = surface;
                surface = new GapiSurface((int)(WidthScale * oldSurface.Width/scale.X),
                    (int)(HeightScale * oldSurface.Height/scale.Y));
                surface.Blt(oldSurface);
                oldSurface.Dispose();

            }
            // Recording the texture scale lets GraphicsObject.Draw divide by it when it sizes the
            // object on screen.
            return new Texture(surface, group) { TextureScale = scale };
        }

        public static Texture LoadTextureColorKey(string id, string fileName, string group)
        {
            return LoadTextureColorKey(id, fileName, 0, 0, group);
        }

        public static Texture LoadTextureColorKey(string id, string fileName, int colorKeyX, int colorKeyY)
        {
            return LoadTextureColorKey(id, fileName, colorKeyX, colorKeyY, null);
        }

        /// <summary>
        /// Loads and caches the texture, then sets its colour key from the given pixel. The shorter
        /// overloads default the pixel to 0,0 or the group to null.
        /// </summary>
        public static Texture LoadTextureColorKey(string id, string fileName, int colorKeyX, int colorKeyY, string group)
        {
            Texture texture = LoadTexture(id, fileName, group);
            texture.SetColorKey(colorKeyX, colorKeyY);
            return texture;
        }


        public static Texture LoadTexture(string id, string fileName, string group)
        {
            Texture texture = LoadTexture(fileName, group);

            return AddTexture(id, texture);
        }

        /// <summary>
        /// Disposes both surfaces of the cached texture and removes its id; an unknown id makes the
        /// indexer throw KeyNotFoundException. The surfaces are set to null so that any object
        /// still holding this Texture sees them as gone.
        /// </summary>
        public static void UnloadTexture(string id)
        {
            Texture texture = sharedSurfaces_[id];
            if (texture.Surface != null)
            {
                texture.Surface.Dispose();
                texture.Surface = null;
            }
            if (texture.AlphaSurface != null)
            {
                texture.AlphaSurface.Dispose();
                texture.AlphaSurface = null;
            }
            sharedSurfaces_.Remove(id);
        }

        /// <summary>
        /// Removes every texture whose Group equals groupName. The index advances only when nothing
        /// was removed, because RemoveAt shifts the later entries down; advancing after a removal
        /// would skip the next entry.
        /// </summary>
        public static void UnloadTexturesFromGroup(string groupName)
        {
            for (int i = 0; i < sharedSurfaces_.Count; )
            {
                if (sharedSurfaces_.Values[i].Group == groupName)
                {
                    Texture texture = sharedSurfaces_.Values[i];
                    if (texture.Surface != null)
                    {
                        texture.Surface.Dispose();
                        texture.Surface = null;
                    }
                    if (texture.AlphaSurface != null)
                    {
                        texture.AlphaSurface.Dispose();
                        texture.AlphaSurface = null;
                    }

                    sharedSurfaces_.RemoveAt(i);
                    continue;
                }
                ++i;
            }
        }

        /// <summary>
        /// SortedList.Add throws ArgumentException if id is already present, and throws on a null
        /// id.
        /// </summary>
        public static Texture AddTexture(string id, Texture texture)
        {
            sharedSurfaces_.Add(id, texture);
            return texture;
        }

        /// <summary>
        /// Loads the texture, then replaces its surface with a copy blitted using blendColor in the
        /// effect structure, and caches the result. The first surface is disposed once the copy
        /// exists.
        /// </summary>
        public static Texture LoadTexture(string id, string fileName, Color blendColor, string group)
        {
            Texture texture = LoadTexture(fileName, group);

            GapiSurface newSurface = new GapiSurface(texture.Surface.Width, texture.Surface.Height);
            BltFastFX fx = new BltFastFX();

            fx.FXColor1Ref = blendColor.ToColorRef();
            newSurface.BltFast(0, 0, texture.Surface, newSurface.Bounds, (BltFastOptions)16,
                ref fx);
            texture.Surface.Dispose();
            texture.Surface = newSurface;
            return AddTexture(id, texture);
        }

        public static Texture GetTexture(string id)
        {
            return sharedSurfaces_[id];
        }

        /// <summary>
        /// Draws the render queues in index order. After each queue, the batches queued so far are
        /// drawn on top and the list is cleared. Batches added before Draw therefore appear just
        /// after queue 0, and batches added while a queue draws appear right after that queue.
        /// </summary>
        public void Draw()
        {
            for (int i = 0; i < SceneManager.RenderQueueCount; ++i)
            {
                SceneManager[i].Draw(this);

                foreach (var batch in graphicsBatches_)
                {
                    batch.Draw(this);
                }
                graphicsBatches_.Clear();
            }
        }

        public void Update(TimeSpan timeElapsed)
        {
            SceneManager.Update(timeElapsed);
        }

        /// <summary>
        /// Uses the display's system font; x and y are logical coordinates, multiplied by the
        /// screen scales.
        /// </summary>
        public static void DrawDebugText(string text, int x, int y)
        {
            Display.BackBuffer.DrawText((int)(x * WidthScale), (int)(y * HeightScale), text, Display.SystemFont, DrawTextOptions.NONE);
        }

        public static void DrawText(int fontID, string text, int x, int y, DrawTextOptions option)
        {
            DrawText(fonts_[fontID], text, x, y, option);
        }

        public static void DrawText(GapiBitmapFont font, string text, int x, int y, DrawTextOptions option)
        {
            Display.BackBuffer.DrawText((int)(x * WidthScale), (int)(y * HeightScale), text, font, option);
        }

        /// <summary>
        /// Below full opacity, the text is drawn with both opacity fields set to opacity times 255,
        /// truncated, so 0.5 gives 127. At 1 or above, the plain draw call is used.
        /// </summary>
        public static void DrawText(int fontID, string text, int x, int y, DrawTextOptions option, float opacity)
        {
            GapiBitmapFont font = fonts_[fontID];

            if (opacity < 1f)
            {
                var bltFX = default(BltFastFX);
                bltFX.FXOpacity = (uint)(opacity * 255f);
                bltFX.Opacity = (uint)(opacity * 255f);

                Display.BackBuffer.DrawText((int)(x * WidthScale), (int)(y * HeightScale),
                    text, font, option, BltFastOptions.BlindOpOpacity, ref bltFX);
            }
            else
            {
                Display.BackBuffer.DrawText((int)(x * WidthScale), (int)(y * HeightScale), text, font, option);
            }
        }

        /// <summary>
        /// Same opacity handling as the font-index overload, for a font object the caller already
        /// holds.
        /// </summary>
        public static void DrawText(GapiBitmapFont font, string text, int x, int y, DrawTextOptions option, float opacity)
        {
            if (opacity < 1f)
            {
                var bltFX = default(BltFastFX);
                bltFX.FXOpacity = (uint)(opacity * 255f);
                bltFX.Opacity = (uint)(opacity * 255f);

                Display.BackBuffer.DrawText((int)(x * WidthScale), (int)(y * HeightScale),
                    text, font, option, BltFastOptions.BlindOpOpacity, ref bltFX);
            }
            else
            {
                Display.BackBuffer.DrawText((int)(x * WidthScale), (int)(y * HeightScale), text, font, option);
            }
        }

        /// <summary>
        /// Converts both endpoints and the width into screen pixels. The width uses only
        /// WidthScale, so a width of 2 at WidthScale 1.5 becomes 3.
        /// </summary>
        public static void DrawLine(Vector2 pt1, Vector2 pt2, Color colour, int width, bool antiAlias, float opacity)
        {
            int _x1 = (int)(pt1.X * WidthScale);
            int _y1 = (int)(pt1.Y * HeightScale);
            int _x2 = (int)(pt2.X * WidthScale);
            int _y2 = (int)(pt2.Y * HeightScale);

            width = (int)(width * WidthScale);

            Display.BackBuffer.DrawLine(_x1, _y1, _x2, _y2, colour, width, antiAlias, opacity);
        }

        /// <summary>
        /// Like DrawLine, but the endpoints are world positions, shifted by the camera before
        /// scaling.
        /// </summary>
        public static void DrawRelativeLine(Vector2 pt1, Vector2 pt2, Color colour, int width, bool antiAlias, float opacity)
        {
            int _x1 = (int)((pt1.X - CameraPosition.X) * WidthScale);
            int _y1 = (int)((pt1.Y - CameraPosition.Y) * HeightScale);
            int _x2 = (int)((pt2.X - CameraPosition.X) * WidthScale);
            int _y2 = (int)((pt2.Y - CameraPosition.Y) * HeightScale);

            width = (int)(width * WidthScale);

            Display.BackBuffer.DrawLine(_x1, _y1, _x2, _y2, colour, width, antiAlias, opacity);
        }

        /// <summary>
        /// Only the width is scaled here; the two screen scales are passed to the back buffer's
        /// DrawLines along with the points.
        /// </summary>
        public static void DrawLines(List<Vector2> points, Color colour, int width, bool antiAlias, float opacity)
        {
            Vector2[] _points = points.ToArray();

            width = (int)(width * WidthScale);

            Display.BackBuffer.DrawLines(_points, colour, width, antiAlias, opacity, new Vector2(widthScale_, heightScale_));
        }

        /// <summary>
        /// Also passes the camera position to DrawLines along with the scales.
        /// </summary>
        public static void DrawRelativeLines(List<Vector2> points, Color colour, int width, bool antiAlias, float opacity)
        {
            Vector2[] _points = points.ToArray();

            width = (int)(width * WidthScale);

            Display.BackBuffer.DrawLines(_points, colour, width, antiAlias, opacity, new Vector2(widthScale_, heightScale_),
                new Vector2(CameraPosition.X, CameraPosition.Y));
        }

        /// <summary>
        /// Takes rect in logical units and scales its position and size. The new width and height
        /// are computed from the old values before Left and Top change. Opacity becomes the alpha,
        /// so 0.4 gives 102.
        /// </summary>
        public static void FillRect(GDRect rect, Color color, float opacity)
        {
            int w = (int)(rect.Width * widthScale_);
            int h = (int)(rect.Height * heightScale_);
            rect.Left = (int)(rect.Left * widthScale_);
            rect.Top = (int)(rect.Top * heightScale_);
            rect.Width = w;
            rect.Height = h;
            Display.BackBuffer.FillRect(rect, color.WithAlpha((int)(opacity * 255)));
        }

        /// <summary>
        /// Unlike the other helpers, this one applies no screen scale or camera; the caller
        /// supplies offset and scale.
        /// </summary>
        public static void DrawSwathe(List<Vector2> points, List<Vector2> offsetarray, Color colour, Color bordercolour, int width, bool antiAlias, int drawlengthlimit, Vector2 offset, Vector2 scale)
        {
            Vector2[] _points = points.ToArray();
            Vector2[] _offsets = offsetarray.ToArray();

            Display.BackBuffer.DrawSwathe(_points, _offsets, colour, bordercolour, width, antiAlias, drawlengthlimit, offset, scale);
        }

        /// <summary>
        /// Flips the back buffer so that the frame built by Draw becomes visible.
        /// </summary>
        public void Present() { Display.Flip(); }

        public static GraphicsObject CreateGraphicsObject(string id, Vector2 position, OriginEnum origin, int renderqueue, Vector2 scale)
        {
            Texture texture = GetTexture(id);
            return CreateGraphicsObject(texture, position, origin, renderqueue, scale);
        }
        /// <summary>
        /// A texture with an ordinary surface becomes an ExtendedBitmapObject, which takes the
        /// extra scale; an alpha texture becomes a FastAlphaImageObject, drawn without it.
        /// </summary>
        public static GraphicsObject CreateGraphicsObject(Texture texture, Vector2 position, OriginEnum origin, int renderqueue, Vector2 scale)
        {
            GraphicsObject go;
            if (texture.Surface != null)
            {
                go = new ExtendedBitmapObject(SceneManager, texture, scale);
            }
            else
                go = new FastAlphaImageObject(SceneManager, texture);

            go.Origin = origin;
            go.Position = position;
            go.RenderQueue = renderqueue;

            return go;
        }

        /// <summary>
        /// Looks the texture up by id; an unknown id throws.
        /// </summary>
        public static GraphicsObject CreateGraphicsObject(string id, Vector2 position, OriginEnum origin, int renderqueue)
        {
            Texture texture = GetTexture(id);
            return CreateGraphicsObject(texture, position, origin, renderqueue);
        }
        /// <summary>
        /// Chooses the object type from the texture: an ordinary surface gives a FastBitmapObject,
        /// otherwise a FastAlphaImageObject is built. The constructor registers the object in queue
        /// 0, and setting RenderQueue afterwards moves it to the requested queue.
        /// </summary>
        public static GraphicsObject CreateGraphicsObject(Texture texture, Vector2 position, OriginEnum origin, int renderqueue)
        {
            GraphicsObject go;
            if (texture.Surface != null)
            {
                go = new FastBitmapObject(SceneManager, texture);
            }
            else
                go = new FastAlphaImageObject(SceneManager, texture);

            go.Origin = origin;
            go.Position = position;
            go.RenderQueue = renderqueue;

            return go;
        }
    }
}
