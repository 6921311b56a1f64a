/*
 * Names the input modes: analogue, digital or none.
 */
namespace BustAWall.Screens
{
    enum InputMode
    {
        Analogue,
        Digital,
        None,
    }
}
