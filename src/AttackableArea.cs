/*
 * Acts as a trigger zone: a SeagullTypeB object entering sets its inAttackableArea flag true and
 * leaving sets it false, while a Turtle entering starts its hatch and crawl sounds on that turtle.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class AttackableArea: MonoBehaviour{

    // Use this for initialization
    private void Start(){
    }

    // Update is called once per frame
    private void Update(){
    }

    private void OnTriggerExit(Collider c){
        if (c.transform.tag.Equals("SeagullTypeB")){
            c.gameObject.GetComponent<AIFlyingCharacterControl>().inAttackableArea = false;
        }
    }

    

    /// <summary>
    /// Tags are compared exactly with string.Equals, so objects with any other tag pass through
    /// with no effect.
    /// </summary>
    private void OnTriggerEnter(Collider c){
        if (c.transform.tag.Equals("SeagullTypeB")){
            c.gameObject.GetComponent<AIFlyingCharacterControl>().inAttackableArea = true;
           
        }
        else if (c.transform.tag.Equals("Turtle"))
        {
            AkSoundEngine.PostEvent(AK.EVENTS.PLAY_TURTLEHATCH, c.gameObject);
            AkSoundEngine.PostEvent(AK.EVENTS.PLAY_TURTLECRAWL, c.gameObject);
        }
     }
}
