/*
 * Names the four directions of travel: left, right, up, down.
 */
namespace OCD
{
    enum TravelDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
