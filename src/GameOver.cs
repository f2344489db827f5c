/*
 * Result screen. Start fills four text lines from the packet's RankListString, then highlights the
 * line and sets the status message for the local player's position in RankList. LoadMainmenu
 * returns to the Start scene.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour {

  public AudioSource audioWin;
    public AudioSource audioLoose;
    public AudioSource audioTitle;


public Text First;
public Text Second;
public Text Third;
public Text Forth;
public Text Status;
	// Use this for initialization
    void Start () {

       
        audioTitle.Play();
        // Without a First text assigned, none of the ranking texts are touched.
        if (First != null)
        {
            First.text = "1." + GlobalSettings.thePacket.RankListString[0];
            Second.text = "2." + GlobalSettings.thePacket.RankListString[1];
            Third.text = "3." + GlobalSettings.thePacket.RankListString[2];
            Forth.text = "4." + GlobalSettings.thePacket.RankListString[3];

            // IndexOf is zero-based, so + 1 gives ranks 1 to 4. A player missing from RankList
            // gives -1 + 1 = 0, which matches no branch and leaves nothing highlighted.
            int myrank = GlobalSettings.thePacket.RankList.IndexOf(GlobalSettings.thisPlayer) + 1;

            if (myrank == 1)
            {
                First.color = Color.white;
                Status.text = "Congrats!  You are 'King'";
                Status.color = Color.green;
            }
            else if (myrank == 2)
            {
                Second.color = Color.white;
                Status.text = "You are 'Queen'";
                Status.color = Color.yellow;

            }
            else if (myrank == 3)
            {
                Third.color = Color.white;
                Status.text = "You are 'Jack'";
                Status.color = Color.yellow;
            }
            else if (myrank == 4)
            {
                Forth.color = Color.white;
                Status.text = "Ooops!  You are 'Ass'";
                Status.color = Color.red;

            }


        }

	}

    public void LoadMainmenu()
    {
        SceneManager.LoadScene("Start");

    }
}
