/*
 * Stores the text passed to EnterPassword; Enter loads the scene at build index 1 only when that
 * text equals rightpassword, and otherwise does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PassWord : MonoBehaviour {

    public string rightpassword = "PASSWORD_PLACEHOLDER";
    public string password;
    public GameObject passwordDialogMenu;

    public void EnterPassword(string input)
    {
        password = input;
    }

    public void Enter()
    {
        if (password == rightpassword)
        {
            SceneManager.LoadScene(1);
        }
    }
}
