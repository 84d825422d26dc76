/*
 * Plays an animation clip made of sprite and text layers. LoadContent resolves each layer's
 * texture region or font once per clip into the clip's shared runtime data. Update then advances a
 * timer scaled by SpeedMultiplier, which either loops or clamps at the clip's duration, and the
 * Draw methods evaluate each visible layer's motion at that time and pass it to the renderer.
 * Before the first load, static helpers reverse layers whose in-time is after their out-time and
 * apply the clip's forced rescale, changing the clip itself. Replacement tables keyed by layer
 * name, held per instance, swap a layer's texture or text without touching the shared clip data.
 */
using System.Collections.Generic;
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.Rendering;
using Jalnonor.Games.Motions.DataTypes;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chicken.Motions
{
    /// <summary>
    /// Standard clip renderer 
    /// </summary>
    public class ClipRenderer
    {
        #region Delegates

        /// <summary>
        /// Handles the clip events 
        /// </summary>
        public delegate void ClipHandler();
        /// <summary>
        /// Handles the clip reseted event
        /// </summary>
        public event ClipHandler ClipReseted;

        #endregion

        public AnimationClip Clip;
        public Transform2D Transform;

        public Vector2 DrawPosition;
        public bool Loopable;
        public bool Stopped;
        public bool PreserveAfterStopped;
        public float SpeedMultiplier;
        public bool Reverse;
        /// <summary>
        /// Current playback time in seconds, kept within 0 to Clip.Duration by Update.
        /// </summary>
        public float Timer;
        /// <summary>
        /// Holds the forward time while a Reverse draw temporarily replaces Timer with its mirrored
        /// value.
        /// </summary>
        public float realTimer;

        /// <summary>
        /// Texture name prefixes whose layers get stepped opacity in ComputeLayerTangents, so their
        /// opacity jumps from key to key instead of fading; a layer matches if its name starts with
        /// any entry.
        /// </summary>
        private static string[] stepLayers = 
                    {
                        "small_chicken_",
                        "small_chicken_fat_flapping",
                        "butcher_idle_",
                        "butcher_frame",
                        "ingame_chicken",
                        "zombie_hand_",
                        "ghost_",
                        "witch_",
                        "torch_",
                        "Pipe_",
                        "full_phone_",
                        "obstacle_military_heli",
                        "phone_tilt_reversed_",
                        "small_drill_sergeant_",
                        "drone_angry 2_",
                        "falling_chicken_",
                        "evil_scientist_",
                        "AJF",
                        "underwater_explosion_frame",
                        "corn_jellyfish_frame",
                        "aqua_clam_frame",
                        "clam_noPearl_frame",
                        "ingame_chicken_flap_frame",
                        "squid_running_frame",
                        "aqua_cthulhu_frame",
                        "PandaHead",
                        "fan1_v1_frame0",
                        "saw_frame0",
                        "alien_idle_frame",
                        "knight_idle_frame",
                        "vampire_idle_frame"
                    };

        private Chicken.Textures.ISpriteSheet _sheet;

        /// <summary>
        /// Per-instance overrides looked up by layer name before the clip's shared data, so every
        /// layer with that name is affected.
        /// </summary>
        private Dictionary<string, LayerData> _replacedTextureRectangles;
        private Dictionary<string, string> _replacedTexts;

        /// <summary>
        /// Base color that UpdateColor scales; only Reset sets it, so a value written straight to
        /// Color is lost on the next UpdateColor call.
        /// </summary>
        private Color _bufferedColor;
        public Color Color;
        public SpriteEffects SpriteEffects;

        public ClipRenderer( AnimationClip clip )
        {
            _replacedTextureRectangles = new Dictionary<string, LayerData>();
            _replacedTexts = new Dictionary<string, string>();

            Transform = Transform2D.Identity;
            SpeedMultiplier = 1;

            // Reset also sets SpeedMultiplier to 1 and clears both replacement tables, so the
            // constructor and Reset leave the same starting state.
            Reset( clip );
        }

        /// <summary>
        /// Rewinds playback and clears all per-instance overrides, unlike ResetAll, which clears
        /// only the overrides; it does not load the new clip's content.
        /// </summary>
        public void Reset( AnimationClip clip )
        {
            Clip = clip;

            _replacedTextureRectangles.Clear();
            _replacedTexts.Clear();

            Color = Color.White;
            _bufferedColor = Color;
            // The draw offset starts at (1, 1) rather than zero; each layer transform is
            // translated by it in the draw helpers.
            DrawPosition = Vector2.One;

            Loopable = false;
            Stopped = false;
            PreserveAfterStopped = false;
            SpeedMultiplier = 1.0f;
            Reverse = false;
            Timer = 0;
            realTimer = 0;
        }

        /// <summary>
        /// The sheet is stored on every call because ReplaceLayerValue reads it later, but the
        /// layer lookups run only for the first renderer to load a given clip. Later renderers
        /// reuse the textures and fonts resolved from that first sheet.
        /// </summary>
        public void LoadContent( Chicken.Textures.ISpriteSheet sheet, string texName )
        {
            _sheet = sheet;

            // The inversion and rescale steps below change the clip's curves and sizes in place,
            // so this once-per-clip guard is what keeps them from being applied twice.
            if( !Clip.SharedRuntimeData.IsLoaded )
            {
                //Added because of a weird conversion issue - want to keep clips default
                RevertInvertedLayers( Clip );
                CheckForceRescale( Clip );

                foreach( var layer in Clip.Layers )
                {
                    if( layer is SpriteLayer )
                    {
                        var slayer = (SpriteLayer)layer;
                        string textureName = slayer.TextureName;
                        // Drops everything from the first dot, so a name such as "saw_frame0.png"
                        // is looked up as "saw_frame0".
                        if( textureName.Contains( "." ) )
                        {
                            textureName = textureName.Substring( 0, textureName.IndexOf( '.' ) );
                        }
                        var tempRectangle = sheet.GetRectangle( textureName );
                        bool stepOpacity = false;
                        foreach( var stl in stepLayers )
                            if( textureName.StartsWith( stl ) )
                                stepOpacity = true;

                        ComputeLayerTangents( layer, stepOpacity );
                        // Keyed by the layer object itself, whereas per-instance replacements are
                        // keyed by layer name.
                        Clip.SharedRuntimeData.LayerTextureRectangles.Add( layer, 
                            new LayerData
                            {
                                Rectangle = tempRectangle,
                                Texture = sheet.GetTexture( textureName )
                            }
                        );
                    }
                    else if( layer is TextLayer )
                    {
                        var tlayer = (TextLayer)layer;
                        // The font comes from the global font table by the layer's font name, not
                        // from the sheet passed in.
                        var font = GameComponents.Instance.Fonts[ tlayer.FontName ];
                        ComputeLayerTangents( layer );

                        Clip.SharedRuntimeData.LayerFonts.Add( layer, font );
                    }
                }

                Clip.SharedRuntimeData.IsLoaded = true;
            }
        }

        /// <summary>
        /// A layer whose inTime is after its outTime is swapped to run forward; layers already in
        /// order are left as they are.
        /// </summary>
        public static void RevertInvertedLayers( AnimationClip Clip )
        {
            foreach( var l in Clip.Layers )
            {
                if( l.inTime > l.outTime )
                    InvertLayer( l );
            }
        }

        /// <summary>
        /// A ForceRescale of zero means no rescale. Otherwise origin, size, and every position and
        /// scale key value are multiplied by it, so with a factor of 2 a position key of 15 becomes
        /// 30 and a scale key of 1 becomes 2. Rotation and opacity stay unchanged.
        /// </summary>
        public static void CheckForceRescale( AnimationClip clip )
        {
            if( clip.ForceRescale == 0.0f )
                return;

            clip.Origin *= clip.ForceRescale;
            clip.Size *= clip.ForceRescale;

            foreach( var l in clip.Layers )
            {
                if( l.Motion == null )
                    continue;

                foreach( var lc in l.Motion.Position.CurveX.Keys )
                    lc.Value *= clip.ForceRescale;

                foreach( var lc in l.Motion.Position.CurveY.Keys )
                    lc.Value *= clip.ForceRescale;

                foreach( var lc in l.Motion.Scale.CurveX.Keys )
                    lc.Value *= clip.ForceRescale;

                foreach( var lc in l.Motion.Scale.CurveY.Keys )
                    lc.Value *= clip.ForceRescale;
            }
        }

        /// <summary>
        /// After the swap, startTime is set to the new, earlier inTime, and every curve of the
        /// motion is reversed.
        /// </summary>
        public static void InvertLayer( Layer layer )
        {
            float t          = layer.inTime;
            layer.inTime     = layer.outTime;
            layer.outTime    = t;
            layer.startTime  = layer.inTime;
            InvertMotion( layer.Motion );
        }
        public static void InvertMotion( Motion motion )
        {
            InvertCurve2D( motion.Position );
            InvertCurve2D( motion.Scale );
            InvertCurve( motion.Rotation );
            InvertCurve( motion.Opacity );
        }
        public static void InvertCurve2D( Curve2D curve )
        {
            InvertCurve( curve.CurveX );
            InvertCurve( curve.CurveY );
        }
        /// <summary>
        /// Swaps the pre-loop and post-loop modes, then reverses the order of key values while each
        /// key keeps its time. Keys at times 0, 1, 2 with values 10, 20, 30 end up as 30, 20, 10;
        /// with an odd count the middle key stays put.
        /// </summary>
        public static void InvertCurve( Curve curve )
        {
            var postLoop = curve.PostLoop;
            curve.PostLoop = curve.PreLoop;
            curve.PreLoop = postLoop;

            int count = curve.Keys.Count;
            for( int i = 0; i < count / 2; i++ )
            {
                var start = curve.Keys[ i ].Value;
                curve.Keys[ i ].Value = curve.Keys[ count - 1 - i ].Value;
                curve.Keys[ count - 1 - i ].Value = start;
            }
        }

        /// <summary>
        /// A non-null alpha rescales the color from the base color before timing runs. Once Stopped
        /// is set, the timer stays pinned at the clip's duration.
        /// </summary>
        public void Update( float elapsedSeconds, float? alpha = null )
        {
            float time = elapsedSeconds * SpeedMultiplier;
            if( alpha != null )
                UpdateColor( alpha.Value );

            if( !Stopped )
            {
                Timer += time;
                // With Duration 2, Timer 1.9 and 0.2 elapsed at speed 1, the timer reaches 2.1. A
                // loopable clip restarts at 0, dropping the extra 0.1, and fires ClipReseted;
                // otherwise it clamps to 2 and stops.
                if( Timer >= Clip.Duration )
                {
                    if( Loopable )
                    {
                        Timer = 0;

                        if( ClipReseted != null )
                            ClipReseted();
                    }
                    else
                    {
                        Timer = Clip.Duration;
                        Stopped = true;

                    }
                }
            }
            else
            {
                Timer = Clip.Duration;
            }
        }

        /// <summary>
        /// Multiplies all four channels, alpha included, of the base color; at alpha 0.5 white
        /// becomes half-intensity white at half opacity.
        /// </summary>
        public void UpdateColor( float alpha )
        {
            Color = _bufferedColor * alpha;
        }

        public void Draw()
        {
            // Layers are evaluated at the mirrored time, so with Duration 2 and Timer 0.5 they are
            // drawn as at 1.5. Timer is restored afterwards so Update keeps advancing forward.
            if( Reverse )
            {
                realTimer = Timer;
                Timer = Clip.Duration - realTimer;
            }
            // Walks from the last layer to the first, so the last layer in the list is drawn
            // first.
            for( int i = Clip.Layers.Count - 1; i >= 0; --i )
            {
                var layer = Clip.Layers[ i ];
                if( layer is SpriteLayer )
                {
                    DrawSpriteLayer( layer );
                }
                else if( layer is TextLayer )
                {
                    var tlayer = layer as TextLayer;
                    DrawTextLayer( tlayer );
                }
            }

            if( Reverse )
            {
                Timer = realTimer;
            }
        }

        /// <summary>
        /// Draw layers before a specified one by name
        /// </summary>
        public void DrawBefore( string layerName )
        {
            if( Reverse )
            {
                realTimer = Timer;
                Timer = Clip.Duration - realTimer;
            }
            // Draws from the end of the list until the named layer is reached, not including it;
            // if no layer has that name, every layer is drawn.
            for( int i = Clip.Layers.Count - 1; i >= 0; --i )
            {
                var layer = Clip.Layers[ i ];
                if( layer.name == layerName )
                    break;

                if( layer is SpriteLayer )
                {
                    DrawSpriteLayer( layer );
                }
                else if( layer is TextLayer )
                {
                    var tlayer = layer as TextLayer;
                    DrawTextLayer( tlayer );
                }
            }

            if( Reverse )
            {
                Timer = realTimer;
            }
        }

        /// <summary>
        /// Draw layers after a specified one by name
        /// </summary>
        public void DrawAfter( string layerName )
        {
            if( Reverse )
            {
                realTimer = Timer;
                Timer = Clip.Duration - realTimer;
            }
            bool started = false;
            // Only layers met after the named one in this backward walk are drawn. The named layer
            // itself is skipped, and nothing is drawn if the name is absent.
            for( int i = Clip.Layers.Count - 1; i >= 0; --i )
            {
                var layer = Clip.Layers[ i ];
                if( layer.name == layerName )
                    started = true;
                else if( started )
                {
                    if( layer is SpriteLayer )
                    {
                        DrawSpriteLayer( layer );
                    }
                    else if( layer is TextLayer )
                    {
                        var tlayer = layer as TextLayer;
                        DrawTextLayer( tlayer );
                    }
                }
            }

            if( Reverse )
            {
                Timer = realTimer;
            }
        }

        private void DrawSpriteLayer( Layer layer )
        {
            // A layer is visible only while inTime <= Timer <= outTime, both ends included.
            if( layer.inTime > Timer || layer.outTime < Timer )
                return;
            // Sprite layers whose own alpha is 2 or less are skipped; text layers have no such
            // check.
            if( layer.Color.A <= 2 )
                return;

            var transform = layer.Motion.Evaluate( Timer ).Translate( DrawPosition );

            Rectangle? rect;
            Texture2D texture;
            if( _replacedTextureRectangles.ContainsKey( layer.name ) )
            {
                rect = _replacedTextureRectangles[ layer.name ].Rectangle;
                texture = _replacedTextureRectangles[ layer.name ].Texture;
            }
            else
            {
                rect = Clip.SharedRuntimeData.LayerTextureRectangles[ layer ].Rectangle;
                texture = Clip.SharedRuntimeData.LayerTextureRectangles[ layer ].Texture;
            }

            // Mirrors the layer inside the clip's bounds: the X steps reduce to Origin.X minus X,
            // so with Size.X 100, Origin.X 30 and X 40 the result is 60 - 70 = -10. Rotation is
            // negated to match the flipped image.
            if( SpriteEffects == SpriteEffects.FlipHorizontally )
            {
                transform.Position.X = Clip.Size.X - transform.Position.X;
                transform.Position.X -= ( Clip.Size.X - Clip.Origin.X );
                transform.Position.Y -= Clip.Origin.Y;
                // An origin strictly between 0 and 1 is mirrored as a fraction; any other value is
                // mirrored in pixels against the source rectangle's width.
                if( transform.Origin.X > 0 && transform.Origin.X < 1 )
                {
                    transform.Origin.X = 1 - transform.Origin.X;
                }
                else
                {
                    transform.Origin.X = rect.Value.Width - transform.Origin.X;
                }
                transform.Rotation = -transform.Rotation;
            }
            else
            {
                // Without a flip, the clip origin is scaled by the clip transform's scale before
                // it is subtracted.
                transform.Position -= Clip.Origin * Transform.Scale;
            }

            //Apply clip transformation
            transform = Transform2D.Compose( Transform, transform );

            // The final tint is the renderer color multiplied channel by channel with the layer's
            // own color.
            Renderer.DrawGraphics( texture,
                rect,
                transform,
                new Color( Color.ToVector4() * layer.Color.ToVector4() ),
                SpriteEffects );
        }
        private void DrawTextLayer( TextLayer layer )
        {
            if( layer.inTime > Timer || layer.outTime < Timer )
                return;

            var transform = layer.Motion.Evaluate( Timer ).Translate( DrawPosition );

            //Apply clip transformation
            transform = Transform2D.Compose( Transform, transform );

            // Replacement text found by layer name is drawn in place of the clip's text, keeping
            // the layer's font, color, transform and MaxWidth.
            if( _replacedTexts.ContainsKey( layer.name ) )
            Renderer.DefaultSpriteBatch.DrawString(
                Clip.SharedRuntimeData.LayerFonts[ layer ],
                _replacedTexts[ layer.name ],
                new Color( Color.ToVector4() * layer.Color.ToVector4() ),
                transform,
                layer.MaxWidth );
            else
                Renderer.DefaultSpriteBatch.DrawString( 
                Clip.SharedRuntimeData.LayerFonts[ layer ],
                layer.Text,
                new Color( Color.ToVector4() * layer.Color.ToVector4() ),
                transform,
                layer.MaxWidth );
        }

        /// <summary>
        /// Tangents must be computed before the curves are evaluated during drawing, which is why
        /// LoadContent runs this for each layer. Stepped opacity sets step continuity on every key
        /// and flat tangents; all other opacity curves, and rotation, use smooth tangents.
        /// </summary>
        private void ComputeLayerTangents( Layer layer, bool stepOpacity = false )
        {
            layer.Motion.Rotation.ComputeTangents( CurveTangent.Smooth );

            if( stepOpacity )
            {
                var c = layer.Motion.Opacity;
                foreach( var k in c.Keys )
                    k.Continuity = CurveContinuity.Step;
                layer.Motion.Opacity.ComputeTangents( CurveTangent.Flat );
            }
            else
                layer.Motion.Opacity.ComputeTangents( CurveTangent.Smooth );

            layer.Motion.Position.ComputeTangents();
            layer.Motion.Scale.ComputeTangents();
        }

        /// <summary>
        /// A sprite replacement's value is a sheet texture name looked up as given, without the dot
        /// stripping used in LoadContent, and it needs LoadContent to have stored the sheet. Layer
        /// types other than sprite and text are ignored.
        /// </summary>
        public void ReplaceLayerValue( LayerConfiguration configuration )
        {
            switch( configuration.LayerType )
            {
                case LayerType.Sprite:
                    ReplaceTexture( configuration.LayerName,
                        new LayerData
                             {
                                 Rectangle = _sheet.GetRectangle( configuration.Value ),
                                 Texture = _sheet.GetTexture( configuration.Value )
                             } );
                    break;
                case LayerType.Text:
                    ReplaceText( configuration.LayerName, configuration.Value );
                    break;
            }
        }
        public void ReplaceLayerValue( LayerType layerType, string layerName, string newValue )
        {
            switch( layerType )
            {
                case LayerType.Sprite:
                    ReplaceTexture( layerName,
                        new LayerData
                        {
                            Rectangle = _sheet.GetRectangle( newValue ),
                            Texture = _sheet.GetTexture( newValue )
                        } );
                    break;
                case LayerType.Text:
                    ReplaceText( layerName, newValue );
                    break;
            }
        }

        /// <summary>
        /// Adds the entry, or overwrites an existing entry for the same layer name, so the latest
        /// call wins.
        /// </summary>
        public void ReplaceTexture( string layerName, LayerData layerData )
        {
            if(_replacedTextureRectangles.ContainsKey(layerName))
            {
                _replacedTextureRectangles[layerName] = layerData;
                return;
            }
            _replacedTextureRectangles.Add( layerName, layerData);
        }
        /// <summary>
        /// Works the same way as ReplaceTexture: the latest text set for a layer name replaces any
        /// earlier one.
        /// </summary>
        public void ReplaceText( string layerName, string text )
        {
            if(_replacedTexts.ContainsKey(layerName))
            {
                _replacedTexts[layerName] = text;
                return;
            }
            _replacedTexts.Add( layerName, text );
        }

        /// <summary>
        /// Reset all the changes
        /// </summary>
        public void ResetAll()
        {
            // Playback state and color are left as they are, unlike Reset.
            _replacedTextureRectangles.Clear();
            _replacedTexts.Clear();
        }
        /// <summary>
        /// Reset all replacements for text
        /// </summary>
        public void ResetReplacedTexts()
        {
            _replacedTexts.Clear();
        }
        /// <summary>
        /// Reset all replacements for textures
        /// </summary>
        public void ResetReplacedTextures()
        {
            _replacedTextureRectangles.Clear();
        }
    }
}
