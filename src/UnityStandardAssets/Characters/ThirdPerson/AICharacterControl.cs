using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// Turtle AI: walks to the target unless a seagull holds it, and once within 1 of the target is
    /// safe and counted as saved.
    /// </summary>
    [RequireComponent(typeof (ThirdPersonCharacter))]
    public class AICharacterControl : MonoBehaviour
    {
        public ThirdPersonCharacter character { get; private set; } // the character we are controlling
        public Transform target;                                    // target to walk to
        public bool safe;
        public Transform grabbedPlaceHolder;                        // set while a seagull holds the turtle

        [SerializeField] public Animator OveridingCharacterAnimator;

        private void Start()
        {
            character = GetComponent<ThirdPersonCharacter>();
        }

        private void Update()
        {
            // A held turtle hangs from the grab point and walks no further.
            if (grabbedPlaceHolder != null){
                transform.position = grabbedPlaceHolder.position;
                return;
            }

            if (target != null && !safe && Vector3.Distance(target.position, transform.position) < 1){
                safe = true;
                GameStage.turtlesSaved++;
                UITurtleCount.score++;
            }

            if (target != null && !safe){
                character.Move((target.position - transform.position).normalized, false, false);
            }
            else{
                character.Move(Vector3.zero, false, false);
            }
        }
    }
}
