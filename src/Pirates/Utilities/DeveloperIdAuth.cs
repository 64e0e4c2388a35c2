/*
 * Developer login screen. Awake fills the host, port and developer id fields from PlayerPrefs,
 * falling back to a default port and host, and wires the button. DeveloperId runs from the button
 * or while Enter is held. It drops the stored Auth key, checks the id and port, saves all three
 * values and loads the main scene.
 */
using Common.Utilities;
using Constants;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Logger = Common.Utilities.Logger;

namespace Pirates.Utilities
{
    public class DeveloperIdAuth : MonoBehaviour
    {
        [SerializeField]
        private InputField _hostText;
        [SerializeField]
        private InputField _portText;
        [SerializeField]
        private InputField _developerIdText;
        [SerializeField]
        private Button _button;

        private void Awake()
        {
            if (PlayerPrefs.HasKey(GameConstants.DevIdKey))
                _developerIdText.text = PlayerPrefs.GetString(GameConstants.DevIdKey);

            if (PlayerPrefs.HasKey(GameConstants.PortKey))
                _portText.text = string.Empty + PlayerPrefs.GetInt(GameConstants.PortKey);
            else
                _portText.text = string.Empty + 8097;

            if (PlayerPrefs.HasKey(GameConstants.HostKey))
                _hostText.text = PlayerPrefs.GetString(GameConstants.HostKey);
            else
                _hostText.text = "devserver.example";

            // Adds the code listener only when none was assigned in the Inspector, so a click
            // never calls DeveloperId twice.
            if (_button && _button.onClick.GetPersistentEventCount() == 0)
                _button.onClick.AddListener(DeveloperId);
        }

        private void Update()
        {
            // GetKey is true on each frame the key is held, not only on the frame it is pressed.
            if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
                DeveloperId();
        }

        public void DeveloperId()
        {
            // Auth is removed before validation, so even a rejected attempt discards it.
            if (PlayerPrefs.HasKey("Auth"))
                PlayerPrefs.DeleteKey("Auth");

            if (string.IsNullOrEmpty(_developerIdText.text))
            {
                Logger.Log("Developer ID is null or empty");
                return;
            }
            int port = 0;
            // "8097" passes, while "80a" logs and returns before anything is saved.
            if (!int.TryParse(_portText.text, out port))
            {
                Logger.Log("Port is not integer");
                return;
            }
            SaveParameters(GameConstants.DevIdKey, _developerIdText.text);
            // SaveParameters skips empty values, so an empty host leaves any earlier host in
            // place.
            SaveParameters(GameConstants.HostKey, _hostText.text);
            PlayerPrefs.SetInt(GameConstants.PortKey, port);
            Logger.Log("Developer id = " + _developerIdText.text);
            SceneManager.LoadScene(SceneNames.Main);
        }

        void SaveParameters(string key, string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                Logger.Log("Value of key - " + key + " equals null.");
                return;
            }
            PlayerPrefs.SetString(key, data);
        }
    }
}
