/*
 * Declares an empty internal class that holds no members or behavior.
 */
using UnityEngine;

class ThirdPersonCharacterControl
{

}
