/*
 * Game states from Enter through Playing to Win or Lose, numbered 0 to 3.
 */
namespace Game
{
    public enum GameState
    {
        Enter ,
        Playing ,
        Win ,
        Lose ,
    }
}
