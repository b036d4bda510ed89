/*
 * Keeps the current scene name and the shared pool and parent objects, and forces "Logo" to be the
 * first scene recorded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Core.Utils;

namespace App.Manager
{
    public class Scene : Singleton<Scene>
	{
        protected string now = string.Empty;
        
        public GameObject GoPool;
        public GameObject GoLocal;
        public GameObject UiPool;
 
        public string Now
        {
            get { return now; }
        }

        /// <summary>
        /// Until a name is recorded, any scene other than "Logo" loads "Logo" instead and returns
        /// false; after that, every name is accepted.
        /// </summary>
        public bool SetNow(string name)
        {
            // Logo 가 아닌 다른 씬을 로드하려고 할 때, Logo 로 바꾸어줌
            if (now == string.Empty && name != "Logo")
            {
                SceneManager.LoadScene("Logo");
                return false;
            }

            now = name;
            return true;
        }

        public SceneLoader Time { get; set; }
        public float deltaTime { get { return Time.deltaTime; } }
    }
}
