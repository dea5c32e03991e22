using UnityEngine;

namespace SmartLocalization.Editor
{
    /// <summary>
    /// Attach to TextMesh object for automatic localization
    /// </summary>
    [RequireComponent (typeof(TextMesh))]
    public class LocalizedMeshText : MonoBehaviour 
    {
        #region Variables
        public string localizedKey = "INSERT_KEY_HERE";
        
        private TextMesh textObject;
        #endregion
        
        #region Functions
        /// <summary>
        /// The text is set once here so it is right before any language change fires. The
        /// subscription then keeps it current.
        /// </summary>
        private void Awake ()
        {
            // Store reference to TextMesh object
            textObject = GetComponent<TextMesh>();
            
            // Get reference to language manager instance
            LanguageManager languageManager = LanguageManager.Instance;
            
            // Subscribe to OnChangeLanguage event
            languageManager.OnChangeLanguage += OnChangeLanguage;
            
            // Initialize text
            OnChangeLanguage(languageManager);
        }

        // Unsubscribe on destroy
        private void OnDestroy ()
        {
            // Checked first so teardown does not reach for Instance when no manager exists.
            if (LanguageManager.HasInstance)
            {
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }
        
        private void OnChangeLanguage (LanguageManager languageManager)
        {
            // Ignores the argument and reads the singleton, so the key is always resolved against
            // the current manager.
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
        #endregion
    }
}
