using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // The splash screen shows for 4 seconds before the Start scene loads.
        Invoke("callNextScene", 4);
	}

    public void callNextScene()
    {
        SceneManager.LoadScene("Start");
    }
	// Update is called once per frame
	void Update () {
		
	}
}
