/*
 * Adapts the Box2D IContactListener callbacks into two events, forwarding each begin-contact and
 * end-contact notification to the attached handlers; the pre-solve and post-solve callbacks do
 * nothing.
 */
using Box2D.XNA;

namespace Chicken
{
	public class ContactListener : IContactListener
	{
		private ContactEventHandler _beginContactEvent;
		private ContactEventHandler _endContactEvent;

		#region IContactListener Members

		public void BeginContact(Contact contact)
		{
			// The delegate is null while nothing is subscribed, so the check skips the call
			// instead of throwing.
			if (_beginContactEvent != null)
				_beginContactEvent(contact);	
			
		}

		public void EndContact(Contact contact)
		{
			if (_endContactEvent != null)
				_endContactEvent(contact);			
		}

		public void PreSolve(Contact contact, ref Manifold oldManifold)
		{
		}

		public void PostSolve(Contact contact, ref ContactImpulse impulse)
		{
		}
		#endregion

		/// <summary>
		/// Explicit add and remove accessors over private fields let the interface methods invoke
		/// the delegates directly.
		/// </summary>
		public event ContactEventHandler BeginContactEvent
		{
			add { _beginContactEvent += value; }
			remove { _beginContactEvent -= value; }
		}

		public event ContactEventHandler EndContactEvent
		{
			add { _endContactEvent += value; }
			remove { _endContactEvent -= value; }
		}
	}
}
