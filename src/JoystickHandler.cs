/*
 * Polls the joystick every frame and, only while the game state is Play, asks the hero to move;
 * TryMove is called on each frame the stick stays deflected.
 */
using RibotFramework;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Joystick))]
public class JoystickHandler : MonoBehaviour
{
    Joystick joystick;

    GameHeroManager _hero;
    /// <summary>
    /// Resolved from the registry on first use and cached; resolved again while the cache is still
    /// null.
    /// </summary>
    GameHeroManager Hero
    {
        get 
        {
            if (_hero == null)
            {
                _hero = RibotController.Instance.Registry.Resolve<GameHeroManager>();
            }

            return _hero;
        }
    }

    private void Awake()
    {        
        joystick = GetComponent<Joystick>();
    }

    private void Update()
    {
        GameStates state = GameSceneManager.GameState;

        if (state != GameStates.Play)
        {
            return;
        }

        // Only diagonals count, both axes at least 0.2 from centre: up-right N, down-right E,
        // up-left W, down-left S. Input (0.5, 0.1) moves nothing.
        if (joystick.Horizontal >= 0.2f)
        {
            if (joystick.Vertical >= 0.2f)
            {
                Hero.TryMove(CardinalPoints.N);
            }
            else if (joystick.Vertical <= -0.2f)
            {
                Hero.TryMove(CardinalPoints.E);
            }
        }
        else if (joystick.Horizontal <= -0.2f)
        {
            if (joystick.Vertical >= 0.2f)
            {
                Hero.TryMove(CardinalPoints.W);
            }
            else if (joystick.Vertical <= -0.2f)
            {
                Hero.TryMove(CardinalPoints.S);
            }
        }
    }
}
