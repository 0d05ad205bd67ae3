/*
 * Lets a trigger on a seagull's child catch a Turtle for the parent seagull. When a Turtle enters
 * while the seagull is in state 1 and not being hit, it swaps the turtle's crawl sound for its
 * pickup sound. It then parks the turtle on this object's first child and sets the turtle's
 * Grabbed animation. Finally it moves the seagull to state 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Effects;
using UnityStandardAssets.ImageEffects;

public class GrabTurtle: MonoBehaviour{
    private UnityStandardAssets.Characters.ThirdPerson.AIFlyingCharacterControl seaGull;
    /// <summary>
    /// Holds the last turtle grabbed; Shoo reads it to release the turtle, and releasing does not
    /// reset it.
    /// </summary>
    public UnityStandardAssets.Characters.ThirdPerson.AICharacterControl turtle;
    

    // Use this for initialization
    private void Start(){
        seaGull = transform.parent.GetComponent<UnityStandardAssets.Characters.ThirdPerson.AIFlyingCharacterControl>();
    }

    // Update is called once per frame
    private void Update(){
    }

    private void OnTriggerEnter(Collider c){
        if (c.transform.tag.Equals("Turtle") && !seaGull.GetComponent<UnityStandardAssets.Characters.ThirdPerson.FlyingCharacter>().gettingHit && seaGull.state == 1){
            AkSoundEngine.PostEvent(AK.EVENTS.STOP_TURTLECRAWL, c.gameObject);
            AkSoundEngine.PostEvent(AK.EVENTS.PLAY_TURTLEPICKUP, c.gameObject);
            turtle = c.GetComponent<UnityStandardAssets.Characters.ThirdPerson.AICharacterControl>();
            turtle.grabbedPlaceHolder = transform.GetChild(0);
            turtle.OveridingCharacterAnimator.SetBool("Grabbed", true);
            seaGull.state = 2;
            seaGull.OveridingCharacterAnimator.SetBool("grabbing", false);
        }
    }
}
