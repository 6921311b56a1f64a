/*
 * Lists the brick kinds; Brick treats Metal as unbreakable and always active.
 */
namespace BustAWall
{
    public enum BrickType
    {
        N,
        Metal,
        Extra,
        Bonus
    }
}
