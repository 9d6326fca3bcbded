using UnityEngine;

public class UIManager : MonoBehaviour
{
    public GameObject Ctrl;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    /// <summary>
    /// Shows Ctrl; RestoreSenUI hides it again.
    /// </summary>
    public void RunSenUI()
    {
        Ctrl.SetActive(true);
    }

    public void RestoreSenUI()
    {
        Ctrl.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
