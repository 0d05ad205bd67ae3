using System.Collections;

using UnityEngine;

using UnityStandardAssets.Characters.ThirdPerson;

public class GameStage: MonoBehaviour{
    public bool testingWithFPS = false;

    /// <summary>
    /// Denominator in the end screen text; it is not derived from the wave objects.
    /// </summary>
    public const int totalTurtles = 70;
    public static int turtlesSaved;
    /// <summary>
    /// Static, so it keeps its value across scene reloads unless reset; it starts at 1 and reaches
    /// 4.
    /// </summary>
    public static int wave = 1;

    // Controller objects, tracked object, and device references
    // Hide if using FPS
    private SteamVR_TrackedObject leftTrackedObj;
    private SteamVR_TrackedObject rightTrackedObj;
    private SteamVR_Controller.Device leftDevice;
    private SteamVR_Controller.Device rightDevice;
    public GameObject leftController;
    public GameObject rightController;
    public GameObject SoundBank;

    // Scripts references
    public GameObject EnterCollider;

    // UI References
    public Transform StartGameUI;
    public Transform EndGameUI;

    // Hide this object until game has started
    public Transform MotherTurtle;

    // Where the mother turtle is going to be facing
    public Transform Player;

    // Turtles of different waves
    public Transform Turtles1;
    public Transform Seagulls1;
    public Transform Turtles2;
    public Transform Seagulls2;
    public Transform Turtles3;
    public Transform Seagulls3;
    public Transform Turtles4;
    public Transform Seagulls4;

    // Gamestage variables and bools
    private bool gameStarted;
    private bool movingMotherTurtle;
    private bool endingCutscene;

    // Mother Turtle navigation
    private ThirdPersonCharacter MotherTurtleChar;

    // Use this for initialization
    private void Start(){
        if (!testingWithFPS){
            leftTrackedObj = leftController.GetComponent<SteamVR_TrackedObject>();
            rightTrackedObj = rightController.GetComponent<SteamVR_TrackedObject>();
        }

        // Initialize audio manager        
        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_BACKGROUNDNOISE, SoundBank);
        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_OCEAN_NOISE, SoundBank);

        // Hide object menants until game has started
        MotherTurtle.gameObject.SetActive(false);
        Turtles1.gameObject.SetActive(false);
        Seagulls1.gameObject.SetActive(false);
        Turtles2.gameObject.SetActive(false);
        Seagulls2.gameObject.SetActive(false);
        Turtles3.gameObject.SetActive(false);
        Seagulls3.gameObject.SetActive(false);
        Turtles4.gameObject.SetActive(false);
        Seagulls4.gameObject.SetActive(false);

        // Initialize variables
        gameStarted = false;
        movingMotherTurtle = true;
        endingCutscene = false;

        // Grab Mother Turtle's component
        MotherTurtleChar = MotherTurtle.GetComponent<ThirdPersonCharacter>();

        // Initialize and Animate UI Text
        Renderer titleMat = StartGameUI.GetChild(0).gameObject.GetComponent<Renderer>();
        Color titleColor = titleMat.material.color;
        titleColor.a = 0;
        titleMat.material.color = titleColor;
        StartGameUI.GetChild(0).gameObject.SetActive(true);
        StartCoroutine(UnfadeTitle());
    }

    /// <summary>
    /// Device handles are refreshed in FixedUpdate, so Update reads the last fixed step's value; in
    /// VR a frame before the first fixed step finds them null and reads no press.
    /// </summary>
    private void FixedUpdate(){

        if (!testingWithFPS){
            leftDevice = SteamVR_Controller.Input((int) leftTrackedObj.index);
            rightDevice = SteamVR_Controller.Input((int) rightTrackedObj.index);
        }
    }

    private void Update(){
        // Update audio
        AkSoundEngine.SetRTPCValue("RoundNumber", 5 * wave);

        // In VR this tests the trigger being held, not a new press; gameStarted stops the start
        // block repeating.
        bool buttonPressedOrKeyDown = testingWithFPS ? Input.GetKeyDown("space") : leftDevice != null && (leftDevice.GetPress(SteamVR_Controller.ButtonMask.Trigger) || rightDevice.GetPress(SteamVR_Controller.ButtonMask.Trigger));

        // Start game on tracker input
        if (!gameStarted && buttonPressedOrKeyDown){
            // Disable start landing page
            StartGameUI.gameObject.SetActive(false);

            // Start mother turtle
            MotherTurtle.gameObject.SetActive(true);

            // Set bools
            gameStarted = true;

            // Start ai waves coroutine
            StartCoroutine(ExecuteAIWaves());
        }

        // Move Mother Turtle to edge
        if (gameStarted && !endingCutscene){
            Vector3 dir = new Vector3(0, 0, 1);

            if (movingMotherTurtle &&
                (Vector3.Distance(MotherTurtleChar.transform.position, MotherTurtle.GetComponent<AICharacterControl>().target.position) >= 1)){
                MotherTurtleChar.Move(dir.normalized*1, false, false);
            }
            else{
                // Set the mother turtle to not walk, and turn towards the player
                movingMotherTurtle = false;
                MotherTurtleChar.Move(Vector3.zero, false, false);
                MotherTurtleChar.transform.LookAt(Player);
                // Keeps only the yaw so LookAt at the player's height does not tilt the turtle.
                MotherTurtleChar.transform.eulerAngles = new Vector3(0, MotherTurtleChar.transform.eulerAngles.y, 0);
            }
        }
        else if (endingCutscene){
            // Resets rotation to face world +Z before walking off.
            MotherTurtleChar.transform.eulerAngles = Vector3.zero;
            Vector3 dir = new Vector3(0, 0, 1);
            MotherTurtleChar.Move(dir.normalized*1, false, false);
        }
    }

    // Coroutine to fade in title
    private IEnumerator UnfadeTitle(){
        Renderer titleMat = StartGameUI.GetChild(0).GetComponent<Renderer>();
        Color titleColor = titleMat.material.color;

        // 0.01 per 0.1 s realtime reaches full opacity in about 10 s, then shows the second child.
        while (titleColor.a < 1){
            titleColor.a += 0.01f;
            titleMat.material.color = titleColor;

            yield return new WaitForSecondsRealtime(0.1f);
        }

        StartGameUI.GetChild(1).gameObject.SetActive(true);
    }

    // Coroutine to execute AI waves
    private IEnumerator ExecuteAIWaves(){
        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_STORYBOARDNOISES, MotherTurtle.gameObject);
        // Scaled waits here, unlike the realtime waits of the waves, so pausing timeScale stalls
        // only the intro and ending.
        yield return new WaitForSeconds(6f);
        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_STORYBOARDNOISES, MotherTurtle.gameObject);

        // Mother Turtle thought bubbles
        MotherTurtle.transform.GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_STORYBOARDNOISES, MotherTurtle.gameObject);
        MotherTurtle.transform.GetChild(1).gameObject.SetActive(false);
        MotherTurtle.transform.GetChild(2).gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_STORYBOARDNOISES, MotherTurtle.gameObject);
        MotherTurtle.transform.GetChild(2).gameObject.SetActive(false);
        MotherTurtle.transform.GetChild(3).gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_STORYBOARDNOISES, MotherTurtle.gameObject);
        MotherTurtle.transform.GetChild(3).gameObject.SetActive(false);
        MotherTurtle.transform.GetChild(4).gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_STORYBOARDNOISES, MotherTurtle.gameObject);
        MotherTurtle.transform.GetChild(4).gameObject.SetActive(false);
        MotherTurtle.transform.GetChild(5).gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_STORYBOARDNOISES, MotherTurtle.gameObject);
        MotherTurtle.transform.GetChild(5).gameObject.SetActive(false);

        // Wave 1
        Seagulls1.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(5f);
        Turtles1.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(30f);

        // Flee from seagulls and remove when done
        foreach (Transform seagullAI in Seagulls1){
            seagullAI.GetComponent<AIFlyingCharacterControl>().state = 4;
        }
        yield return new WaitForSecondsRealtime(2f);

        // Wave 2
        wave++;
        Seagulls2.gameObject.SetActive(true);
        Turtles2.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(22f);

        // Wave 3
        wave++;
        Seagulls3.gameObject.SetActive(true);
        // Turtles entering now are paired with wave 3 gulls.
        EnterCollider.GetComponent<TurtleEnter>().SeagullAIs = Seagulls3;
        yield return new WaitForSecondsRealtime(5f);
        Turtles3.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(37f);

        // Make all seagulls go away and remove when done
        foreach (Transform seagullAI in Seagulls3){
            // Wave 3 gulls leave while wave 4 starts at once; waves 2 and 4 are never sent away.
            seagullAI.GetComponent<AIFlyingCharacterControl>().state = 4;
        }
        wave++;
        Seagulls4.gameObject.SetActive(true);
        Turtles4.gameObject.SetActive(true);
        yield return new WaitForSecondsRealtime(25f);

        // Mother Turtle thinks about food
        MotherTurtle.transform.GetChild(6).gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        MotherTurtle.transform.GetChild(6).gameObject.SetActive(false);

        // Pause to show animation
        endingCutscene = true;
        yield return new WaitForSeconds(5f);

        // End game, show success screen and wait to main menu
        EndGameUI.gameObject.SetActive(true);
        EndGameUI.GetChild(0).gameObject.SetActive(true);
        // Reads the static turtlesSaved as it stands at this moment.
        EndGameUI.GetChild(0).gameObject.GetComponent<TextMesh>().text = "TURTLES SAVED: " + turtlesSaved + "/" + totalTurtles;

        AkSoundEngine.PostEvent(AK.EVENTS.STOP_BACKGROUNDNOISE, SoundBank);
        AkSoundEngine.PostEvent(AK.EVENTS.PLAY_ENDMENU, SoundBank);

        yield return null;
    }
}
