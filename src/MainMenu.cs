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
    // The Mother Turtle is inactive in the scene, so it is wired here, not found by tag.
    public GameObject MotherTurtle;
    private void Awake(){
        trackedObj = GetComponent<SteamVR_TrackedObject>();
    }

    private void Start(){
        text = FindObjectOfType<TextMesh>();
        ps = this.gameObject.GetComponent<ParticleSystem>();
    }
    private void FixedUpdate(){
        // device stays null until the first fixed step; Update waits for it.
        device = SteamVR_Controller.Input((int) trackedObj.index);
    }

    private void Update(){
        
        if (device != null && device.GetPress(SteamVR_Controller.ButtonMask.Trigger)){
            text.gameObject.SetActive(false);

            if (!start){
                start = true;
                MotherTurtle.SetActive(true);
               
            }
        }
            
    }
}
