using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Holds references only and does nothing each frame.
/// </summary>
public class IntroCutscene: MonoBehaviour{
    private ThirdPersonCharacter character;
    public Transform player;

    // Use this for initialization
    private void Start(){
    }

    // Update is called once per frame
    private void Update(){
    }
}
