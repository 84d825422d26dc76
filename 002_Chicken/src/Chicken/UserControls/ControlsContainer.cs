/*
 * A panel whose Position setter moves each child by the same delta, so the children keep their
 * offsets from the panel. AddMany adds controls in the order they are given.
 */
using Jalnonor.Games.Common;
using Jalnonor.Games.Common.UserControls;
using Microsoft.Xna.Framework;

namespace Chicken.UserControls
{
	public class ControlsContainer : PanelBase
	{
		public ControlsContainer(Vector2 position = new Vector2(), Vector2 size = new Vector2())
		{
			Position = position;
			_size = size;
		}

		public void AddMany(params IControl[] ctrls)
		{
			foreach (var ctrl in ctrls)
			{
				AddControl(ctrl);
			}
		}

		public override Vector2 Position
		{
			get
			{
				return base.Position;
			}
			set
			{
				// Moving the panel from (0, 0) to (10, 5) adds (10, 5) to each child's position.
				var offset = value - base.Position;
				base.Position = value;
				foreach (var ctrl in Controls)
				{
					(ctrl as IHavePosition).Position += offset;
				}
			}
		}

		public bool IsEmpty
		{
			get { return this.Controls.Length == 0; }
		}

	}
}
