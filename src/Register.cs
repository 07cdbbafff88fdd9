using UnityEngine;
using UnityEngine.UI;

public class Register : MonoBehaviour {

    TouchScreenKeyboard keyboard;
    GameObject gameManager;
    GameManager _gameManager;
    Socket _socket;

    bool register;
    string input = string.Empty;

    public Button submitButton;
    public InputField nameInputField;

    // Start is called before the first frame update
    void Start() {
        GameObject socket = GameObject.Find("Socket");
        _socket = socket.GetComponent<Socket>();

        gameManager = GameObject.Find("GameManager");
        _gameManager = gameManager.GetComponent<GameManager>();

        //add listenerToButton
        submitButton.onClick.AddListener(() => OnSubmit(nameInputField.text));
    }

    public void OnSubmit(string value)
    {
        // Empty names are never sent; the register flag is never set here, so every click with a
        // name sends again.
        if (!register && value.Length >= 1){
            // Socket.Register's result is not acted on here; nothing changes in this screen after
            // submitting.
            if (_socket.Register (value)) {
                //register command
            }
        }
    }
}
