/*
 * Plain data record pairing a name with two integer scores.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace I_Want_It
{
public class score
{
/// <summary>
/// Name starts null and both scores start at zero.
/// </summary>
public score() {}
public string Name;
public int Score1;
public int Score2;
}
}
