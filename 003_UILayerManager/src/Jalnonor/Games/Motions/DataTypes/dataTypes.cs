/*
 * Defines the data model for layered 2D animation clips read through the XNA content pipeline,
 * plus helpers that evaluate and draw them. An AnimationClip holds Layers, and each Layer may
 * carry a Motion. Sampling a Motion's curves at a time gives a Transform2D, which the SpriteBatch
 * extensions turn into Draw or DrawString calls with opacity folded into the tint. ClipDescription
 * names a clip and lists LayerConfiguration entries that set per-layer sprite or text values.
 * Transform2D.Compose applies one transform to another, and AnimationClipRuntimeData holds
 * per-clip state that is never serialized.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace Jalnonor.Games.Motions.DataTypes
{
    /// <summary>
    /// Per-clip state built at runtime rather than loaded from content; IsLoaded starts false until
    /// something fills the dictionaries.
    /// </summary>
    public class AnimationClipRuntimeData
    {
        public bool IsLoaded;
        /// <summary>
        /// Keyed by Layer instance; Layer does not override Equals or GetHashCode, so lookups match
        /// by reference and need the same Layer object the clip holds.
        /// </summary>
        public Dictionary<Layer, LayerData> LayerTextureRectangles;
        public Dictionary<Layer, SpriteFont> LayerFonts;

        public AnimationClipRuntimeData()
        {
            IsLoaded = false;
            LayerTextureRectangles = new Dictionary<Layer, LayerData>();
            LayerFonts = new Dictionary<Layer, SpriteFont>();
        }
    }

    public class AnimationClip
    {
        // Contains layers to be played
        [ContentSerializer(FlattenContent = true, CollectionItemName = "Layer")]
        public List<Layer> Layers;

        // Duration of the clip
        public float Duration { get; set; }

        // Name of the clip
        public string Name { get; set; }

        // Origin around which all the layers in the clip are transformed
        [ContentSerializer(Optional = true)]
        public Vector2 Origin { get; set; }

        // Clip's size
        [ContentSerializer(Optional = true)]
        public Vector2 Size { get; set; }

        // If lesser than 1, layers will be rescaled to that to fit even 16:9 screens
        [ContentSerializer(Optional = true)]
        public float ForceRescale { get; set; }

        /// <summary>
        /// Excluded from content serialization so it is never read from or written to the clip
        /// file; the constructor still gives every clip its own instance.
        /// </summary>
        [ContentSerializerIgnore]
        public AnimationClipRuntimeData SharedRuntimeData;

        public AnimationClip()
        {
            Layers = new List<Layer>();
            SharedRuntimeData = new AnimationClipRuntimeData();
        }
    }

    public class LayerData
    {
        /// <summary>
        /// Nullable because SpriteBatch.Draw treats a null source rectangle as the whole texture.
        /// </summary>
        public Rectangle? Rectangle { get; set; }
        public Texture2D Texture { get; set; }
    }

    /* 
     * This class tells the game what animation to play and configures it
     */
    public struct LayerConfiguration
    {
        /// <summary>
        /// Matched against a layer name in the clip; Value holds an image name for sprite entries
        /// and display text for text entries, as the factory methods below fill it.
        /// </summary>
        public string LayerName;
        public string Value;
        public LayerType LayerType;

        public LayerConfiguration(LayerType type, string layer_name, string value)
        {
            LayerType = type;
            LayerName = layer_name;
            Value = value;
        }
    }

    public enum LayerType
    {
        SpriteLayer, TextLayer,
        // The game's names for them: ClipRenderer swaps a sprite layer's texture or a text layer's text
        Sprite = SpriteLayer, Image = SpriteLayer, ScaledSprite = SpriteLayer, DynamicImage = SpriteLayer, CountItem = SpriteLayer,
        Constant = SpriteLayer, Static = SpriteLayer, Overafter = SpriteLayer, Effect = SpriteLayer,
        /// <summary>
        /// Every alias equals one of the two base values, so comparisons and switches treat, say,
        /// Image and Sprite exactly like SpriteLayer.
        /// </summary>
        Text = TextLayer, TextBlock = TextLayer, LiveText = TextLayer, REPEAT = TextLayer
    }

    public class ClipDescription
    {
        /// <summary>
        /// Shared static instances, one object per field; DefaultGoal and SurviveGoal name the same
        /// clip but are separate objects.
        /// </summary>
        public static ClipDescription Default = new ClipDescription("hatchery_fly");
        public static ClipDescription DefaultGoal = new ClipDescription("survive_goal");

        public static ClipDescription SurviveGoal = new ClipDescription("survive_goal");
        public static ClipDescription SurviveResult = new ClipDescription("survive_result");

        public string ClipName { get; set; }
        public LayerConfiguration[] LayerConfigs { get; set; }

        public ClipDescription(string name, params LayerConfiguration[] configuration)
        {
            ClipName = name;

            // An explicit null passed for the params array arrives as null, so it is swapped for
            // an empty array and LayerConfigs is never null.
            if (configuration == null)
                LayerConfigs = new LayerConfiguration[] { };
            else
                LayerConfigs = configuration;
        }

        /// <summary>
        /// A call with only a name binds to this overload rather than the params one, and it also
        /// leaves an empty configuration array.
        /// </summary>
        public ClipDescription(string name)
        {
            ClipName = name;
            this.LayerConfigs = new LayerConfiguration[] { };
        }


        public static ClipDescription CountObjective(string itemSprite, int target)
        {
            return new ClipDescription("objective_count", new LayerConfiguration[]
            { 
                new LayerConfiguration(LayerType.SpriteLayer, "count_item", itemSprite),
                new LayerConfiguration(LayerType.TextLayer, "required_count", target.ToString())
            });
        }
        /// <summary>
        /// Same clip as CountObjective, but it also sets the "times" text layer to "&gt;", so the
        /// display reads as a greater-than target rather than an exact count.
        /// </summary>
        public static ClipDescription CountObjectiveGreaterThan(string itemSprite, int target)
        {
            return new ClipDescription("objective_count", new LayerConfiguration[]
            { 
                new LayerConfiguration(LayerType.SpriteLayer, "count_item", itemSprite),
                new LayerConfiguration(LayerType.TextLayer, "times", ">"),
                new LayerConfiguration(LayerType.TextLayer, "required_count", target.ToString())
            });
        }
        public static ClipDescription CountObjective2(string itemSprite, string itemSprite2, int target)
        {
            return new ClipDescription("objective_double_count", new LayerConfiguration[]
            { 
                new LayerConfiguration(LayerType.SpriteLayer, "count_item", itemSprite),
                new LayerConfiguration(LayerType.SpriteLayer, "count_item_2", itemSprite2),
                new LayerConfiguration(LayerType.TextLayer, "required_count", target.ToString())
            });
        }
        /// <summary>
        /// Always builds a sprite entry, so it can only swap an image, not text.
        /// </summary>
        public static ClipDescription QuickReplace(string clip, string layer, string value)
        {
            return new ClipDescription(clip, new LayerConfiguration[]
            { 
                new LayerConfiguration(LayerType.SpriteLayer, layer, value) 
            });
        }
        /// <summary>
        /// The two result layers default to the chicken images unless the caller overrides them.
        /// </summary>
        public static ClipDescription StandardEquation(string item1, string item2, string result1 = "sad_chicken", string result2 = "happy_chicken")
        {
            return new ClipDescription("equations", new LayerConfiguration[]
            { 
                new LayerConfiguration(LayerType.SpriteLayer, "item_1", item1),
                new LayerConfiguration(LayerType.SpriteLayer, "item_2", item2),
                new LayerConfiguration(LayerType.SpriteLayer, "result_1", result1),
                new LayerConfiguration(LayerType.SpriteLayer, "result_2", result2)
            });
        }
        public static ClipDescription Placeholder(string image)
        {
            return new ClipDescription("placeholder", new LayerConfiguration[]
            { 
                new LayerConfiguration(LayerType.SpriteLayer, "placeholder", image)
            });
        }
    }

    /* A curve between two positions in 2D space
     * This class can be evaluated at a scalar value specified by parameter t which describes a point along a path through space.
     */

    public class Curve2D
    {
        /// <summary>
        /// The private fields carry the serialized data, and the public properties are marked
        /// ignored so each curve is not serialized twice.
        /// </summary>
        [ContentSerializer(FlattenContent = true)]
        private Curve curveX;
        [ContentSerializer(FlattenContent = true)]
        private Curve curveY;

        [ContentSerializerIgnore]
        public Curve CurveX
        {
            get { return curveX; }
            set { curveX = value; }
        }

        [ContentSerializerIgnore]
        public Curve CurveY
        {
            get { return curveY; }
            set { curveY = value; }
        }

        public Curve2D()
        {
            curveX = new Curve();
            curveY = new Curve();
        }

        /// <summary>
        /// Tangents are recomputed after each key so both axes stay smooth as keys are added one at
        /// a time; adding the same position twice stores two keys at that position.
        /// </summary>
        public void AddKey(float position, Vector2 value)
        {
            curveX.Keys.Add(new CurveKey(position, value.X));
            curveY.Keys.Add(new CurveKey(position, value.Y));
            curveX.ComputeTangents(CurveTangent.Smooth);
            curveY.ComputeTangents(CurveTangent.Smooth);
        }

        /// <summary>
        /// Both axes are sampled at the same position; past the last key an XNA Curve follows its
        /// PostLoop setting, which by default holds the last value.
        /// </summary>
        public Vector2 Evaluate(float position)
        {
            return new Vector2()
            {
                X = curveX.Evaluate(position),
                Y = curveY.Evaluate(position)
            };
        }

        /// <summary>
        /// Redoes smoothing on both axes, for example after keys were edited directly through
        /// CurveX or CurveY.
        /// </summary>
        public void ComputeTangents()
        {
            curveX.ComputeTangents(CurveTangent.Smooth);
            curveY.ComputeTangents(CurveTangent.Smooth);
        }

    }

    /* An animatable layer that describes how it should be drawn at a certain moment of time
     * It's kind of like a timeline with keyframes on it
     */

    public class Layer
    {
        public string name;

        public float inTime;
        public float outTime;
        public float startTime;

        [ContentSerializer(Optional = true)]
        public Motion Motion;

        /// <summary>
        /// Optional in content, so a layer without a Color keeps the constructor's White, which
        /// leaves the texture untinted.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public Color Color;

        public Layer()
        {
            Color = Color.White;
        }
    }

    public class SpriteLayer : Layer
    {
        public string TextureName;
    }

    public class TextLayer : Layer
    {
        public string Text;

        public string FontName;

        [ContentSerializer(Optional = true)]
        public int MaxWidth;
    }

    public class Motion
    {
        public float Duration; // length in seconds

        public Vector2 Origin;

        public Curve2D Position; // initially: Vector2.Zero
        public Curve2D Scale; // initially: Vector2.One

        public Curve Rotation; // initially: 0
        public Curve Opacity;

        /// <summary>
        /// Sample motion that eases opacity and scale down to half at 2 seconds and back at 4,
        /// while the position returns to zero at 3 seconds and then holds.
        /// </summary>
        public static Motion GetDemoMotion()
        {
            Motion motion = new Motion();

            motion.Duration = 4;
            motion.Opacity.Keys.Add(new CurveKey(0, 1));
            motion.Opacity.Keys.Add(new CurveKey(2, 0.5f));
            motion.Opacity.Keys.Add(new CurveKey(4, 1));

            motion.Rotation.Keys.Add(new CurveKey(0, 0));
            motion.Rotation.Keys.Add(new CurveKey(4, 100));

            motion.Scale.AddKey(0, Vector2.One);
            motion.Scale.AddKey(2, Vector2.One * 0.5f);
            motion.Scale.AddKey(4, Vector2.One);

            motion.Position.AddKey(0, Vector2.Zero);
            motion.Position.AddKey(2, Vector2.One * 100);
            motion.Position.AddKey(3, Vector2.Zero);

            return motion;
        }

        /// <summary>
        /// One-second vanish: opacity rises to 1 at 0.3s and falls to 0 at 1s, scale swells to 1.2
        /// then shrinks to 0.1, and the layer drifts 100 units up, since negative Y is up on
        /// screen.
        /// </summary>
        public static Motion GetVanishMotion()
        {
            Motion motion = new Motion();

            motion.Duration = 1;
            motion.Opacity.Keys.Add(new CurveKey(0, 0.5f));
            motion.Opacity.Keys.Add(new CurveKey(0.3f, 1));
            motion.Opacity.Keys.Add(new CurveKey(0.9f, 0.3f));
            motion.Opacity.Keys.Add(new CurveKey(1, 0));

            motion.Rotation.Keys.Add(new CurveKey(0, 0));

            motion.Scale.AddKey(0, Vector2.One);
            motion.Scale.AddKey(0.3f, Vector2.One * 1.2f);
            motion.Scale.AddKey(1, Vector2.One * 0.1f);

            motion.Position.AddKey(0, Vector2.Zero);
            motion.Position.AddKey(0.5f, -Vector2.UnitY * 30);
            motion.Position.AddKey(1, -Vector2.UnitY * 100);

            return motion;
        }

        /// <summary>
        /// Creates every curve so Evaluate and the factory methods can add keys without null
        /// checks.
        /// </summary>
        public Motion()
        {
            Origin = Vector2.Zero;

            Position = new Curve2D();
            Scale = new Curve2D();
            Rotation = new Curve();
            Opacity = new Curve();

        }

        /// <summary>
        /// Samples all four curves at the same time; Origin is copied unchanged. The position is
        /// not clamped to Duration, so the caller decides the time range.
        /// </summary>
        public Transform2D Evaluate(float position)
        {
            return new Transform2D()
            {
                Origin = Origin,
                Position = Position.Evaluate(position),
                Rotation = Rotation.Evaluate(position),
                Scale = Scale.Evaluate(position),
                Opacity = Opacity.Evaluate(position),
            };
        }
    }


    /* Sprite Extensions
     * 
     */

    public static class SpriteBatchExtensions
    {

        public static void Draw(this SpriteBatch spriteBatch, Texture2D texture, Rectangle? sourceRectangle, Color color, Transform2D transform)
        {
            // Multiplying the color by Opacity scales all four channels, which fades
            // premultiplied-alpha sprites; Rotation is in radians, as SpriteBatch expects.
            spriteBatch.Draw(texture, transform.Position, sourceRectangle, color * transform.Opacity, transform.Rotation, transform.Origin, transform.Scale, SpriteEffects.None, 0);
        }

        public static void DrawString(this SpriteBatch spriteBatch, SpriteFont spriteFont, string text, Color color, Transform2D transform, int maxWidth = 0)
        {
            Vector2 originSize = spriteFont.MeasureString(text);
            Vector2 origin = transform.Origin;

            // An origin inside [0,1] on both axes is read as a fraction of the measured text size:
            // (0.5,0.5) on text measuring 200x40 gives (100,20), the center. Any other origin is
            // offset by half the size: (10,0) gives (110,20).
            if (origin.X >= 0 && origin.X <= 1 && origin.Y >= 0 && origin.Y <= 1)
                origin *= originSize;
            else
                origin = transform.Origin + (originSize * 0.5f);

            float corect_to_width = 1.0f;

            // Shrinks text wider than maxWidth: 400-wide text with maxWidth 200 gives 0.5.
            // Narrower text gives a ratio above 1, which is clamped so text is never enlarged.
            // Empty text measures 0 wide, and the float division gives infinity, which is also
            // clamped to 1.
            if (maxWidth > 0)
            {
                corect_to_width = maxWidth / originSize.X;
                if (corect_to_width > 1)
                    corect_to_width = 1;
            }

            spriteBatch.DrawString(spriteFont, text, transform.Position, color * transform.Opacity, transform.Rotation, origin, transform.Scale * corect_to_width, SpriteEffects.None, 0);
        }
    }

    /* 
     * Transform structures
     * Use this structure to store kay components of a transformation (position, origin, scale)
     * Also includes some utility methods to modify the structure
     */

    public struct Transform2D
    {
        public Vector2 Position; // used in the Draw method
        public Vector2 Origin; // used in Draw
        public Vector2 Scale; // used in Draw

        public float Rotation; // used in Draw
        public float Opacity; // used in Draw

        /// <summary>
        /// A default Transform2D has zero Scale and Opacity and would draw nothing, so Identity
        /// sets both to one and leaves Position, Origin and Rotation at zero.
        /// </summary>
        private static Transform2D _identity;

        public static Transform2D Identity
        {
            get { return _identity; }
        }

        static Transform2D()
        {
            _identity = new Transform2D();
            _identity.Scale = Vector2.One;
            _identity.Opacity = 1;
        }

        // Combines two transforms and returns the result
        public static Transform2D Compose(Transform2D key1, Transform2D key2)
        {
            Transform2D result = new Transform2D();
            Vector2 transformed = key1.TransformPoint(key2.Position);
            result.Position = transformed;
            result.Rotation = key1.Rotation + key2.Rotation;
            result.Scale = key1.Scale * key2.Scale;
            result.Origin = key1.Origin + key2.Origin;
            result.Opacity = key1.Opacity * key2.Opacity;

            return result;
        }

        public static Transform2D Lerp(Transform2D key1, Transform2D key2, float amount)
        {
            Transform2D result = new Transform2D();

            Transform2D.Lerp(ref key1, ref key2, amount, ref result);
            return result;
        }

        /// <summary>
        /// Writes into result by reference to avoid struct copies. Rotation is interpolated
        /// linearly with no wrap-around, so going from 0 to 2π sweeps a full turn.
        /// </summary>
        public static void Lerp(ref Transform2D key1, ref Transform2D key2, float amount, ref Transform2D result)
        {
            result.Position = Vector2.Lerp(key1.Position, key2.Position, amount);
            result.Scale = Vector2.Lerp(key1.Scale, key2.Scale, amount);
            result.Rotation = MathHelper.Lerp(key1.Rotation, key2.Rotation, amount);
            result.Origin = Vector2.Lerp(key1.Origin, key2.Origin, amount);
            result.Opacity = MathHelper.Lerp(key1.Opacity, key2.Opacity, amount);
        }

        /// <summary>
        /// Rotates first, then scales, then translates. With rotation π/2, the point (1,0) becomes
        /// (0,1), scale (2,1) keeps it at (0,1), and then Position is added. Swapping the order
        /// would stretch along the rotated axes instead.
        /// </summary>
        public Vector2 TransformPoint(Vector2 point)
        {
            Vector2 transformed = Vector2.Transform(point, Matrix.CreateRotationZ(this.Rotation));
            transformed *= this.Scale;
            transformed += this.Position;
            return transformed;
        }

        // Modification without direct access

        public Transform2D Translate(Vector2 translation)
        {
            // Works on a copy of the struct, so the original is left unchanged and callers must
            // use the returned value.
            Transform2D result = this;
            result.Position += translation;
            return result;
        }

        public Transform2D Rotate(float rotation)
        {
            Transform2D result = this;
            result.Rotation += rotation;
            return result;
        }
    }

}
