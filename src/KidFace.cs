/*
 * Holds one face's animation state as public fields: blink and look timers, current and target
 * look vectors, mouth scale and pupil positions.
 */
using Microsoft.Xna.Framework;

namespace I_Want_It
{
	class KidFace
	{
		public int Blink_Timer = 60;
		public bool Is_Blinking = false;
		public bool Is_Looking = false;
		public int Look_Timer = 0;
		public Vector2 Look_Vector = new Vector2();
		public Vector2 Look_Vector_Target = new Vector2();
		public float mouthScale = 0.1f;
		/// <summary>
		/// Both pupils share Y = -340 and sit 45 units apart on X.
		/// </summary>
		public Vector2 Pupil_Left = new Vector2(73, -340);
		public Vector2 Pupil_Right = new Vector2(118, -340);
	}
}
