using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    /// <summary>
    /// Seagull body: flies along the move it is given and turns, yaw only, toward it.
    /// </summary>
    public class FlyingCharacter : MonoBehaviour
    {
        public int hp = 1;                  // swats it takes to shoo the gull
        public bool gettingHit;             // set while a swat pushes the gull
        [SerializeField] float m_Speed = 5;

        public void Move(Vector3 move, bool crouch, bool jump)
        {
            transform.position += move*m_Speed*Time.deltaTime;
            if (move.x != 0 || move.z != 0){
                transform.LookAt(transform.position + new Vector3(move.x, 0, move.z));
            }
        }
    }
}
