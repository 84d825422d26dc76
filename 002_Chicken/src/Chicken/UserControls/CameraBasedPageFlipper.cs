/*
 * Lays a row of pages out along one axis, one page size apart, and moves a camera across them as
 * an embedded PageFlipper reports progress, so the view scrolls from page to page. To let the
 * first and last pages wrap around, one end page is moved next to the other end. While on page 0,
 * the last page sits one step before the first. While on the last page, the first page sits one
 * step after the last. TransitionEnded undoes and reapplies this move and snaps the camera to the
 * matching end, while FlipOffsetChanged moves the camera by each change in progress. Draw renders
 * the flipper and only the pages that overlap a 480 by 800 area at the camera.
 */
namespace Chicken.UserControls {
    using Jalnonor.Games.Common.UserControls;
    using Jalnonor.Games.Common.Rendering;
    using Microsoft.Xna.Framework;
    using Chicken.Extensions;

    /// <summary>
    /// A page flipper that adapts itself to a camera.
    /// </summary>
    public class CameraBasedPageFlipper : PanelBase
    {
        private PageFlipper m_flipper;

        /// <summary>
        /// These record which end page has been moved, so UnflipAll knows which one to put back.
        /// </summary>
        private bool m_flippedFirst = false;
        private bool m_flippedLast = false;

        private IControl[] m_pages;
        private float m_pageSize;

        private Camera m_cam;

        // used for flipping last and first positions
        private Orientation m_orientation;

        /// <summary>
        /// Unit axis of movement: X when horizontal, Y otherwise. Every camera move here is this
        /// vector times a distance in pixels.
        /// </summary>
        private Vector3 m_dir3;

        /// <summary>
        /// Camera position for page 0; every camera position set by this class is this offset plus
        /// a distance along m_dir3.
        /// </summary>
        private Vector3 m_cameraOffset;

        /// <summary>
        /// The currently displayed page.
        /// </summary>
        public int CurrentPage { get { return m_flipper.CurrentPage; } }

        /// <summary>
        /// Gets the movement progress between the two closest pages [0, 1]
        /// </summary>
        public float TransitionValue { get { return m_flipper.TransitionValue; } }

        /// <summary>
        /// Defaults to 480-pixel pages, horizontal layout, no camera offset and no touch sensor for
        /// the flipper.
        /// </summary>
        public CameraBasedPageFlipper(Camera cam, params IControl[] controls) : 
            this(cam, 480, Orientation.Horizontal, Vector3.Zero,null ,controls)
        { }

        /// <summary>
        /// The camera based page flipper - has first page adjacent to last one.
        /// Pages should be sized as [width] x [480] to properly adapt to camera.
        /// </summary>
        public CameraBasedPageFlipper(Camera cam, float pageSize, Orientation orientation, Vector3 cameraOffset, 
            TouchSensor sensor, params IControl[] controls)
        {
            this.m_cam = cam;
            this.m_cameraOffset = cameraOffset;
            this.m_cam.Position = cameraOffset;

            this.m_pageSize = pageSize;
            // Each page i is placed at pageSize * i on the flip axis and keeps its other
            // coordinate, so three 480-pixel horizontal pages sit at X = 0, 480 and 960.
            this.m_pages = controls;

            this.m_dir3 = orientation == Orientation.Horizontal ? Vector3.UnitX : Vector3.UnitY;

            // This must be set before the loop below, because ReplaceFlipComponent reads it to
            // choose which coordinate to overwrite.
            this.m_orientation = orientation;

            // set the positions for each
            for (int i = 0; i < controls.Length; i++)
            {
                // the control positions will be in local space, based on the camera
                controls[i].Position = ReplaceFlipComponent(pageSize * i, controls[i].Position);
            }

            // now, add the controls...
            AddControlRange(controls);

            // Without a sensor the flipper is built with the shorter constructor; with one, the
            // sensor is handed to it.
            if (sensor == null)
            {
                this.m_flipper = new PageFlipper(controls.Length, pageSize, orientation);
            }
            else
            {
                this.m_flipper = new PageFlipper(controls.Length, pageSize, sensor, orientation, true);
            }

            m_flipper.TransitionValueChanged += this.FlipOffsetChanged;
            m_flipper.TransitionEnded += TransitionEnded;

            // This matches the page 0 arrangement: the last page is moved to -pageSize, before
            // page 0, so a backward flip from page 0 reaches it.
            FlipLast();

            AddControl(m_flipper);
        }

        /// <summary>
        /// Returns initialVector with only the coordinate on the flip axis replaced: X when
        /// horizontal, Y otherwise.
        /// </summary>
        private Vector2 ReplaceFlipComponent(float newValueForComponent, Vector2 initialVector)
        {
            return this.m_orientation == Orientation.Horizontal ?
                        new Vector2(newValueForComponent, initialVector.Y) :
                        new Vector2(initialVector.X, newValueForComponent);
        }

        /// <summary>
        /// Runs when a flip settles. The end pages are first put back, and if the new page is an
        /// end page, the opposite end is moved next to it and the camera is set to that page's
        /// exact spot. For example, with three 480-pixel pages, flipping back from page 0 leaves
        /// the camera at -480, where the moved last page was. After unflipping, that page is at 960
        /// and the camera is placed there.
        /// </summary>
        private void TransitionEnded(object sender, TransitionArgs args)
        {
            UnflipAll();

            // if we're center_at_zero, we should always flip last, to limit the movement
            if (args.NewPage == 0)
            {
                FlipLast();

                this.m_cam.Position = this.m_cameraOffset;
            }
            else if (args.NewPage == this.m_pages.Length - 1)
                {
                    FlipFirst();
                    this.m_cam.Position = this.m_dir3 * (this.m_pageSize * (this.m_pages.Length - 1)) + this.m_cameraOffset;
                }
        }

        /// <summary>
        /// Moves page 0 to one step past the last page, e.g. X = 1440 for three 480-pixel pages.
        /// </summary>
        public void FlipFirst()
        {
            this.m_flippedFirst = true;

            this.m_pages[0].Position = this.ReplaceFlipComponent(this.m_pages.Length * this.m_pageSize, this.m_pages[0].Position);
        }

        public void UnflipFirst()
        {
            this.m_flippedFirst = false;

            this.m_pages[0].Position = this.ReplaceFlipComponent(0, this.m_pages[0].Position);
        }

        /// <summary>
        /// Moves the last page to one step before page 0, at -pageSize on the flip axis.
        /// </summary>
        public void FlipLast()
        {
            this.m_flippedLast = true;

            this.m_pages[m_pages.Length - 1].Position = this.ReplaceFlipComponent(-this.m_pageSize, this.m_pages[this.m_pages.Length - 1].Position);
        }

        public void UnflipLast()
        {
            this.m_flippedLast = false;

            IControl control = this.m_pages[this.m_pages.Length - 1];
            control.Position = this.ReplaceFlipComponent((this.m_pages.Length - 1) * this.m_pageSize, control.Position);
        }

        /// <summary>
        /// Puts back at most one end page: if the first page is moved, only it is restored.
        /// </summary>
        public void UnflipAll()
        {
            if (m_flippedFirst) 
            {
                UnflipFirst();
                return;
            }

            if (this.m_flippedLast)
            {
                UnflipLast();
            }
        }

        /// <summary>
        /// Moves the camera by the change in progress times the page size, so a change from 0.2 to
        /// 0.5 with 480-pixel pages moves it 144 pixels along the axis.
        /// </summary>
        private void FlipOffsetChanged(object sender, TargetPositionChangedArgs<float> e)
        {
            this.m_cam.Position += this.m_dir3 * ((e.NewPosition - e.OldPosition) * this.m_pageSize);
        }

        public override void Draw(Microsoft.Xna.Framework.GameTime time)
        {
            this.m_flipper.Draw(time);

            // use the camera to calculate the boundaries
            // dealing with a bit of wiggle room so that there's no seams
            Rectangle bounds = new Rectangle((int)this.m_cam.Position.X - 1, (int)this.m_cam.Position.Y - 1, 480 + 2, 800 + 2);

            // The visible area is 480 by 800 from the camera position, grown by one pixel on each
            // side; pages outside it are not drawn.
            foreach (IControl control in m_pages)
            {
                if (control.IntersectsRectangle(bounds))
                {
                    control.Draw(time);
                }
            }
        }

        /// <summary>
        /// Returns the flipper and the end pages to the page 0 arrangement.
        /// </summary>
        public void Reset()
        {
            this.m_flipper.Reset();

            UnflipFirst();
            FlipLast();
        }

        /// <summary>
        /// Does nothing when the flipper is already on index. Otherwise it rearranges the end pages
        /// for the target and halts any flip in progress. With a single page, both the first and
        /// last moves are applied.
        /// </summary>
        private void PrepareToGoToIndex(int index)
        {
            if (index == m_flipper.CurrentPage)
            {
                return;
            }

            UnflipAll();

            if (index == 0)
            {
                FlipLast();
            }
            if (index == this.m_pages.Length - 1)
            {
                FlipFirst();
            }

            this.m_flipper.StopMovement();
        }

        /// <summary>
        /// Sets the page directly and places the camera at index * pageSize plus the offset, e.g.
        /// 480 for index 1 with 480-pixel pages and no offset.
        /// </summary>
        public void JumpToPage(int index)
        {
            this.PrepareToGoToIndex(index);

            this.m_flipper.CurrentPage = index;

            this.m_cam.Position = this.m_dir3 * (index * this.m_pageSize) + this.m_cameraOffset;
        }

        public void StartTransition(TransitionDirection direction)
        {
            this.m_flipper.StartTransition( direction);
        }
    }
}
