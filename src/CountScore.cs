/*
 * Rewrites the TextMesh on the object tagged FinalScore every frame with "Score: " plus the static
 * UITurtleCount.score; the tag lookup happens once, in Start.
 */
using UnityEngine;

public class CountScore : MonoBehaviour{
    private TextMesh scoreText;
    private GameObject finalScore;

    // Use this for initialization
    private void Start(){
        finalScore = GameObject.FindGameObjectWithTag("FinalScore");
        scoreText = finalScore.GetComponent<TextMesh>();
    }

    private void Update(){
        if (finalScore == null){
            Debug.Log("null");
        }

        scoreText.text = "Score: " + UITurtleCount.score.ToString();
    }
}
