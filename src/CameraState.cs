/*
 * Holds camera zoom and movement settings as public fields, with their default limits and speeds.
 */
namespace I_Want_It {
    class CameraState {
        public int Duration_Max = 50;
        public int Image;
        public float Scale;
        public bool Is_Zoomed = false;
        public int Move_Amount;
        public int Move_Duration;
        public int Move_Speed;
        public int Speed_Dpad = 5;
        public int Speed_LS = 10;
        public float Width;
        /// <summary>
        /// Zoom_Timer is a float, while its default cap Zoom_Timer_Max is 20.
        /// </summary>
        public float Zoom_Timer;
        public float Zoom_Timer_Max = 20;
    }
}
