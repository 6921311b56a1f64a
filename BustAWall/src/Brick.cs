/*
 * Holds one brick's grid position, remaining hits and type. It sets Changed whenever one of those
 * values actually changes, so callers can tell which bricks were altered since Changed was last
 * cleared.
 */
using System;
using System.Linq;
using System.Text;

namespace BustAWall
{
	public class Brick : ICloneable
	{
		protected int _x;
		public bool Changed { get; set; }
		public BrickType BrickType { get; set; }
		public int X 
		{
			get { return _x; }
			set { this.Changed |= (_x != value); _x = value;  }
		}

		protected int _y;
		public int Y {
			get { return _y; }
			set { this.Changed |= (_y != value); _y = value; } 
		}

		protected int _hitsToClear = 1;
		public int HitsToClear 
		{ 
			get { return _hitsToClear; }
			set { this.Changed |= (_hitsToClear != value); _hitsToClear = value; }
		}

		public void RegisterHit()
		{
			if( this.BrickType == BrickType.Metal) return;

			// The post-decrement compares the old count, so 1 becomes 0 and marks the brick
			// Changed; Metal bricks return before this and never lose hits.
			if (this.HitsToClear-- > 0)
			{
				this.Changed = true;
			}
		}

		public bool Active
		{
			get 
			{
				if (this.BrickType == BrickType.Metal) return true;
				return this.HitsToClear > 0; 
			}
		}
 
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.X).Append("|").Append(this.Y).Append("|")
                .Append(this.HitsToClear).Append("|").Append(this.BrickType).Append("|");

            return sb.ToString();
        }

		#region ICloneable Members

		/// <summary>
		/// Changed=false comes last in the initializer because the X, Y and HitsToClear setters
		/// above can set it on the new brick.
		/// </summary>
		public object Clone()
		{
			Brick b = new Brick(){ X = this.X, Y = this.Y, 
				HitsToClear = this.HitsToClear, BrickType = this.BrickType, 
				Changed=false };

			return b;
		}

		#endregion
	}
}
