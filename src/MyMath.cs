/*
 * Shared static helpers for angles, direction vectors, wrapping and randomness. All random values
 * come from one shared Random instance. Angles from GetAngle and GetVector count from straight up
 * (negative Y), turning toward positive X.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace I_Want_It
{
	static class MyMath
	{
		static Random randomize = new Random();

		public static float GetAngle(Vector2 Vector)
		{
			// Passing X first and -Y second makes angle 0 point up. For example, (1, 0) gives
			// pi/2, and (0, -1) gives 0.
			return (float)Math.Atan2(Vector.X, -Vector.Y);
		}

		public static Vector2 GetVector(float Angle)
		{
			// This is the inverse of GetAngle: an angle of 0 gives (0, -1).
			return new Vector2((float)Math.Sin(Angle), -(float)Math.Cos(Angle));
		}

		public static Vector2 PointTo(Vector2 Source, Vector2 Target)
		{
			Target = Target - Source;
			Target.Normalize();
			return Target;
		}

		public static int GetRandomInteger(int Min, int Max)
		{
			// Max is inclusive because of the +1, so (1, 6) can return any value from 1 through 6.
			return randomize.Next(Min, Max + 1);
		}

		public static double GetRandomDouble()
		{
			return randomize.NextDouble();
		}

		public static float Lerp(float a, float b)
		{
			// Returns a random point between a and b.
			return MathHelper.Lerp(a, b, (float)randomize.NextDouble());
		}

		public static float WrapAngle360(float angle)
		{
			// This corrects only one turn either way: -30 becomes 330, but -400 becomes -40 and
			// stays out of range.
			if (angle < 0.0f)
				angle = angle + 360.0f;
			if (angle >= 360.0f)
				angle = angle - 360.0f;
			return angle;
		}

		public static float Turn(float currentAngle, float desiredAngle, float turnSpeed)
		{
			// The difference is wrapped to [-pi, pi] so the turn takes the short way, then clamped
			// to the step. For example, current 0, desired 3 and speed 0.1 give 0.1.
			float Difference = MathHelper.WrapAngle(desiredAngle - currentAngle);
			Difference = MathHelper.Clamp(Difference, -turnSpeed, turnSpeed);
			currentAngle = MathHelper.WrapAngle(currentAngle + Difference);
			return currentAngle;
		}

		public static Color Color_Pastel()
		{
			// Next's upper bound is exclusive, so each channel falls between 128 and 255.
			return new Color(
				randomize.Next(128, 256),
				randomize.Next(128, 256),
				randomize.Next(128, 256));
		}

		public static Color Color_All()
		{
			return new Color(
				randomize.Next(000, 256),
				randomize.Next(000, 256),
				randomize.Next(000, 256));
		}

    /// <summary>
    /// Helper method for computing the shortest angle between angles.
    /// </summary>
    /// <returns>The minor arc between the angles.</returns>
    public static float ShortestAngleBetween(float firstPhi, float secondPhi)
    {
      float phi = (secondPhi - firstPhi);
      // Example: first 0, second 3pi/2 gives mod 3pi/2, which is at least pi, so the result is
      // -pi/2.
      float mod = Wrap(phi, 0f, 2f * (float)Math.PI);
      if (mod >= Math.PI) mod = mod - (2 * (float)Math.PI);
      return mod;
    }

    /// <summary>
    /// Wraps a floating-point value within the range [lower, upper).
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="lower">The lower bound.</param>
    /// <param name="upper">The upper bound.</param>
    public static float Wrap(float value, float lower, float upper)
    {
      float range = (upper - lower);
      // Example: value 7, lower 0, upper 2pi gives n = 1, so the result is about 0.717.
      float n = (float)Math.Floor((value - lower) / range);
      return value - n * range;
    }
  }
}
