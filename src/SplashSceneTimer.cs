/*
 * Waits delay seconds after the scene starts, then loads Title with the WhiteNoise transition.
 */
using UnityEngine;
using System.Collections;

public class SplashSceneTimer : MonoBehaviour
{

    [SerializeField]
    float delay = 2f;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(DelaySceneChange());
    }

    private IEnumerator DelaySceneChange()
    {
        yield return new WaitForSeconds(delay);
        Singleton<SceneLoadManager>.Instance.LoadScene(SceneLoadManager.SceneName.Title, SceneLoadManager.SceneTransition.WhiteNoise);
    }
}
