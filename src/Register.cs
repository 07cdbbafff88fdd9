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
        _socket = GameObject.Find("Socket").GetComponent<Socket>();

        gameManager = GameObject.Find("GameManager");
        _gameManager = gameManager.GetComponent<GameManager>();

        //add listenerToButton
        submitButton.onClick.AddListener(() => OnSubmit(nameInputField.text));
    }

    public void OnSubmit(string value)
    {
        // Empty names are never sent; once a request went out, further clicks send nothing.
        if (!register && value.Length >= 1){
            if (_socket.Register (value)) {
                //register command
                register = true;
            }
        }
    }
}
