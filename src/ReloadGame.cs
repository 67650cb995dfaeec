/*
 * On Awake, only the master client reloads the game scene with a white-noise transition.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadGame : MonoBehaviour
{
    public void Awake()
    {
        if (Game.IsMasterClient) {
            SceneLoadManager.Instance.LoadScene(SceneLoadManager.SceneName.Game, SceneLoadManager.SceneTransition.WhiteNoise);
        }
    }
}
