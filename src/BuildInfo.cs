using UnityEngine;
using UnityEngine.UI;

public class BuildInfo : MonoBehaviour
{
    [SerializeField] private Text buildVersion;
    [SerializeField] private Text steamBuildId;
    [SerializeField] private string buildIdFormat = "Build {0}";

    // Start is called before the first frame update
    void Start()
    {
        buildVersion.text = Application.version;

        steamBuildId.text = "";
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
