using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Trigger zone sending the first attackable, idle seagull of SeagullAIs at each turtle entering it.
/// </summary>
public class TurtleEnter: MonoBehaviour{
    public Transform SeagullAIs;

    private void OnTriggerEnter(Collider c){
        if (c.transform.tag.Equals("Turtle")){
            foreach (Transform seagull in SeagullAIs){
                AIFlyingCharacterControl seagullAI = seagull.GetComponent<AIFlyingCharacterControl>();
                if (seagullAI.inAttackableArea && seagullAI.state == 0){
                    seagullAI.SetTarget(c.transform);
                    seagullAI.state = 1;
                    return;
                }
            }
        }
    }
}
