/*
 * Drives a seagull each frame through FlyingCharacter.Move as a state machine. State 0 flies to
 * the target and circles it once within flyingRadius. State 1 dives at the target, state 2 rises
 * on a grab timer, and states 3 and 4 fly away, with a bird still in state 3 after 7 seconds
 * destroyed. GrabTurtle, Shoo and GameStage also set state, and a null target gives a zero move.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    [RequireComponent(typeof (FlyingCharacter))]
    public class AIFlyingCharacterControl : MonoBehaviour
    {
        public UnityEngine.NavMeshAgent agent { get; private set; }             // the navmesh agent required for the path finding
        public FlyingCharacter character { get; private set; } // the character we are controlling
        public Transform target;                                    // target to aim for
        public int state;
        public float speedMultiplier;
        public float flyingRadius = 10;

        public float flyingOffset;
        /// <summary>
        /// Set true and false by AttackableArea's trigger as the bird enters and leaves it.
        /// </summary>
        public bool inAttackableArea;

        [SerializeField] public Animator OveridingCharacterAnimator;
        public bool flyingClockwise;
        public float grabDuration = 2f;

        private void Start()
        {
            // get the components on the object we need ( should not be null due to require component so no need to check )
            character = GetComponent<FlyingCharacter>();
            speedMultiplier = 1;
            flyingOffset = 0;
        }

        private void Update(){
            Vector3 dir = Vector3.zero;
            if (target == null){
                character.Move(dir.normalized*speedMultiplier, false, false);
            }
            else if (state == 0){
                // A target named one of the three ground objects moves the bird to state 1, but
                // this frame still runs the state 0 move.
                if (target.gameObject.name.Equals("MiddleGround") || target.gameObject.name.Equals("LeftGround") || target.gameObject.name.Equals("RightGround")){
                    state = 1;
                }

                dir = target.position - transform.position;
                // Inside flyingRadius the direction turns 90 degrees about the vertical: (x, z)
                // becomes (-z, x), so (3, 4) becomes (-4, 3). flyingOffset sets the climb, and
                // flyingClockwise negates both axes to circle the other way.
                if (Vector3.Distance(target.position, transform.position) < flyingRadius){
                    float temp = dir.z;
                    dir.z = dir.x;
                    dir.x = -temp;
                    dir.y = flyingOffset;
                    if (flyingClockwise){
                        dir.z *= -1;
                        dir.x *= -1;
                    }
                }

                character.Move(dir.normalized*speedMultiplier, false, false);
            }
            else if (state == 1){
                if (target.gameObject.name.Equals("MiddleGround") || target.gameObject.name.Equals("LeftGround") || target.gameObject.name.Equals("RightGround")){
                    // The grab animation starts within 30 units of a ground target.
                    if (Vector3.Distance(target.position, transform.position) < 30){
                        OveridingCharacterAnimator.SetBool("grabbing", true);
                    }

                    dir = target.position - transform.position;
                    character.Move(dir.normalized*speedMultiplier, false, false);
                }else{
                    if (target.tag.Equals("Turtle")){
                        // A turtle that is already safe or already held ends the dive and sends
                        // this bird to state 2.
                        if (target.GetComponent<AICharacterControl>().safe || target.GetComponent<AICharacterControl>().grabbedPlaceHolder!=null){
                            OveridingCharacterAnimator.SetBool("grabbing", false);

                            state = 2;
                            return;
                        }
                    }

                    dir = target.position - transform.position;
                    character.Move(dir.normalized*speedMultiplier, false, false);
                }
            }
            else if (state == 2){
               // dir is zero here, so the bird moves straight up at 0.2 times speedMultiplier,
               // unnormalized.
               dir.y = 0.2f;
                character.Move(dir*speedMultiplier, false, false);
                // A new timer starts on every frame spent in state 2, and the first one to finish
                // moves the bird to state 3.
                StartCoroutine(grabbingTurtle());
            }
            else if (state == 3){
                dir = transform.forward;
                dir.y = 0.5f;
                character.Move(dir.normalized*speedMultiplier, false, false);
                StartCoroutine(DestroyFlyingAI());
            }
            else if (state == 4){
                dir = target.position - transform.position;
                // 180 spin around the turtle
                dir.z *= -1;
                dir.x *= -1;
                character.Move(dir.normalized*speedMultiplier, false, false);

                StartCoroutine(DestroyFlyingAI());
            }
        }

        public void SetTarget(Transform target)
        {
            this.target = target;
        }

        private void OnTriggerEnter(Collider c){
        }

        private IEnumerator grabbingTurtle(){
            yield return new WaitForSecondsRealtime(grabDuration);
            // The state check stops a late timer from overriding a state set meanwhile, such as 4.
            if (state == 2){
                state = 3;
            }
        }

        private IEnumerator DestroyFlyingAI(){
            yield return new WaitForSecondsRealtime(7f);
            // A bird in state 4 is not destroyed by these timers and keeps flying.
            if (state == 3){
                Destroy(transform.gameObject);
            }
        }
    }
}
