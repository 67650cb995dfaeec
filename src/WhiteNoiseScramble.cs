/*
 * Gives the parent Image a private copy of a white noise material and advances three shader
 * factors by one every physics step, so the noise keeps changing.
 */
using UnityEngine;
using UnityEngine.UI;

public class WhiteNoiseScramble : MonoBehaviour
{
    [SerializeField]
    public Material whiteNoiseMaterialRef;
    private Material whiteNoiseMaterial;
    private float _factor1;
    private float _factor2;
    private float _factor3;

    public void Awake()
    {
        // Working on a copy leaves the shared material asset and other users of it untouched.
        whiteNoiseMaterial = Instantiate(whiteNoiseMaterialRef);
        _factor1 = whiteNoiseMaterial.GetFloat("_Factor1");
        _factor2 = whiteNoiseMaterial.GetFloat("_Factor2");
        _factor3 = whiteNoiseMaterial.GetFloat("_Factor3");
        gameObject.GetComponentInParent<Image>().material = whiteNoiseMaterial;
    }
    public void FixedUpdate()
    {
        // The incremented values are cached fields, so each step continues from the previous one
        // rather than rereading the material.
        whiteNoiseMaterial.SetFloat("_Factor1", _factor1 += 1);
        whiteNoiseMaterial.SetFloat("_Factor2", _factor2 += 1);
        whiteNoiseMaterial.SetFloat("_Factor3", _factor3 += 1);
    }
    public void OnDestroy()
    {
        // The copy was created by this component, so it is destroyed here rather than left behind.
        Destroy(whiteNoiseMaterial);
    }
}
