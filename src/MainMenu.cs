using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valve.VR;

/// <summary>
/// Menu controller: a trigger press hides the first TextMesh found and activates the mother turtle
/// once.
/// </summary>
[RequireComponent(typeof (SteamVR_TrackedObject))]
public class MainMenu : MonoBehaviour{
    private SteamVR_TrackedObject trackedObj;
    private SteamVR_Controller.Device device;
    

    private TextMesh text;
    private ParticleSystem ps;
    private bool start;
    private void Awake(){
        trackedObj = GetComponent<SteamVR_TrackedObject>();
    }

    private void Start(){
        text = FindObjectOfType<TextMesh>();
        ps = this.gameObject.GetComponent<ParticleSystem>();
    }
    private void FixedUpdate(){
        // device stays null until the first fixed step.
        device = SteamVR_Controller.Input((int) trackedObj.index);
    }

    private void Update(){
        
        if (device.GetPress(SteamVR_Controller.ButtonMask.Trigger)){
            text.gameObject.SetActive(false);

            if (!start){
                start = true;
                // FindGameObjectWithTag returns active objects only, so the Mother Turtle must
                // already be active for this to succeed.
                GameObject.FindGameObjectWithTag("Mother Turtle").SetActive(true);
               
            }
        }
            
    }
}
