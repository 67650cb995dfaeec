using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartSoloGame()
    {
        SceneManager.LoadScene("Solo");
    }

    public void Quit()
    {
        Application.Quit();
    }
}
