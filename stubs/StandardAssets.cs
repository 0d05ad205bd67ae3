// Stand-in for Unity Standard Assets: the third person character walks along the move it is given
// on the ground plane (y = 0) and turns toward it; the other namespaces are empty.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : MonoBehaviour
    {
        const float speed = 1;

        public void Move(Vector3 move, bool crouch, bool jump)
        {
            Vector3 position = transform.position + move*(speed*Time.deltaTime);
            position.y = 0;
            transform.position = position;
            if (move.x != 0 || move.z != 0) transform.LookAt(position + new Vector3(move.x, 0, move.z));
        }
    }
}

namespace UnityStandardAssets.Effects { }
namespace UnityStandardAssets.ImageEffects { }
namespace UnityStandardAssets.Utility { }
