/*
 * Holds a score and its label; UpdateScore sets both, GetScore reads it, and Awake only resets the
 * label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreRoot : MonoBehaviour {

    public Text ScoreLabel;

    private int m_score;
    
    void Awake () {
        ScoreLabel.text= "0";
    }

    public void UpdateScore(int value){
        m_score = value;
        ScoreLabel.text = value.ToString();
    }

    public int GetScore() {
        return m_score;
    }
}
