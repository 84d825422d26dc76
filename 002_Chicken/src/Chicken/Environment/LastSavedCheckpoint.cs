/*
 * Value type holding only the integer ID of a saved checkpoint.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;

namespace Chicken.Environment
{
	public struct LastSavedCheckpoint
	{
		public int ID;
	}
}
