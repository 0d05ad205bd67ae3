/*
 * Each frame adds the frame's elapsed seconds to the value of the slider tagged Progress Bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour{
    private Slider slider;

    private void Start(){
        slider = GameObject.FindGameObjectWithTag("Progress Bar").GetComponent<Slider>();
    }

    private void Update(){
        slider.value += Time.deltaTime;
    }
}
