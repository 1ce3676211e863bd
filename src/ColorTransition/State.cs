/*
 * Declares a four-step color state, None at zero, then Green, Yellow and Red.
 */
namespace ColorTransition
{
    public enum State
    {
        None = 0,
        Green = 1,
        Yellow = 2,
        Red = 3,
    }
}
