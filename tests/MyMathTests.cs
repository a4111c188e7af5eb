// The rules of MyMath that the game uses: the faces' random timers and gaze directions.
using I_Want_It;
using Microsoft.Xna.Framework;
using Xunit;

public class MyMathTests
{
    [Fact]
    public void GetRandomIntegerIncludesItsMaximum()
    {
        var seen = Enumerable.Range(0, 1000).Select(_ => MyMath.GetRandomInteger(1, 3)).Distinct().OrderBy(n => n);
        Assert.Equal(new[] { 1, 2, 3 }, seen);
    }

    [Fact]
    public void GetVectorPointsClockwiseFromStraightUp()
    {
        Assert.Equal(new Vector2(0, -1), MyMath.GetVector(0));
        var right = MyMath.GetVector(MathHelper.PiOver2);
        Assert.Equal(1, right.X, 5);
        Assert.Equal(0, right.Y, 5);
        var down = MyMath.GetVector(MathHelper.Pi);
        Assert.Equal(0, down.X, 5);
        Assert.Equal(1, down.Y, 5);
    }
}
