/*
 * Holds one face's blink, look and mouth state and pupil positions as public fields.
 */
using Microsoft.Xna.Framework;

namespace I_Want_It
{
	class woman
	{
		public int Blink_Timer = 60;
		public bool Is_Blinking = false;
		public bool Is_Looking = false;
		public int Look_Timer = 0;
		public Vector2 Look_Vector = new Vector2();
		public Vector2 Look_Vector_Target = new Vector2();
		public float mouthScale = 0.1f;
    /// <summary>
    /// Both pupils share Y = -556 and sit 36 units apart on X.
    /// </summary>
    public Vector2 Pupil_Left = new Vector2(-104, -556);
    public Vector2 Pupil_Right = new Vector2(-68, -556);
  }
}
