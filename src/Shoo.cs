/*
 * Lets a hand strike seagulls. Each trigger contact with a SeagullTypeA or SeagullTypeB object
 * starts a coroutine that removes one hit point. The blow that takes hp to zero or below frees any
 * held turtle, pushes the bird away and flags it as hit for 0.7 seconds. It then sets the bird's
 * state to 3, so AIFlyingCharacterControl flies it off. In VR the push uses the controller
 * velocity, which is refreshed every fixed step.
 */
using System.Collections;

using UnityEngine;

using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.Utility;

[RequireComponent(typeof (SteamVR_TrackedObject))]
public class Shoo: MonoBehaviour{
    public Transform shooedTarget;
    public Transform particleSys;

    public bool usingVR;

    private SteamVR_TrackedObject trackedObj;
    private SteamVR_Controller.Device device;

    // Use this for initialization
    private void Awake(){
        if (usingVR) {
            trackedObj = GetComponent<SteamVR_TrackedObject>();
        }
    }

    // Use this for initialization
    private void Start(){
    }

    // Update is called once per frame
    private void Update(){
    }

    private void FixedUpdate(){
        if (usingVR) {
            device = SteamVR_Controller.Input((int) trackedObj.index);
        }
    }

    private void OnTriggerExit(Collider c){

    }

    private void OnTriggerEnter(Collider c){
        if (c.transform.tag.Equals("SeagullTypeB") || c.transform.tag.Equals("SeagullTypeA")){
            StartCoroutine(HitSeagull(c.gameObject));
        }
    }

    private IEnumerator HitSeagull(GameObject seagull){
        FlyingCharacter flyingCharacter = seagull.GetComponent<FlyingCharacter>();

        // Pre-decrement: a bird with hp 3 survives two hits (2, then 1), and the third hit brings
        // hp to 0 and falls through to the knockback.
        if (--flyingCharacter.hp > 0){
            yield break;
        }

        AICharacterControl grabbedTurtle = seagull.transform.GetChild(1).GetComponent<GrabTurtle>().turtle;
        AIFlyingCharacterControl seagullControl = seagull.transform.GetComponent<AIFlyingCharacterControl>();

        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_SEAGULLSHOO, seagull);

        if (grabbedTurtle != null){
            AkSoundEngine.PostEvent(AK.EVENTS.STOP_TURTLEPICKUP, seagull.transform.GetChild(1).GetComponent<GrabTurtle>().turtle.gameObject);
            AkSoundEngine.PostEvent(AK.EVENTS.PLAY_TURTLECRAWL, seagull.transform.GetChild(1).GetComponent<GrabTurtle>().turtle.gameObject);
            grabbedTurtle.grabbedPlaceHolder = null;
            grabbedTurtle.OveridingCharacterAnimator.SetBool("Grabbed", false);
        }

        seagullControl.OveridingCharacterAnimator.SetBool("grabbing", false);

        // Without VR the push is this object's forward direction with y set to 5. With VR it is
        // the controller velocity times 5, plus 1 upward, so velocity (1, 0, 2) gives (5, 1, 10).
        Vector3 force = transform.forward;
        force.y = 5;

        if (usingVR) {
            force.x = device.velocity.x * 5;
            force.y = device.velocity.y * 5 + 1;
            force.z = device.velocity.z * 5;
        }

        seagull.GetComponent<Rigidbody>().velocity += force;
        if (usingVR) {
            seagull.GetComponent<Rigidbody>().angularVelocity = device.angularVelocity;
        }

        // While gettingHit is true, GrabTurtle cannot grab; state 3 is only set once the flag
        // clears.
        flyingCharacter.gettingHit = true;
        yield return new WaitForSecondsRealtime(0.7f);

        flyingCharacter.gettingHit = false;

        seagullControl.state = 3;
    }
}
