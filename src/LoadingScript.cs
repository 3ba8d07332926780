/*
 * Loads a scene in the background and shows its progress on a slider and a percent label until the
 * load finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour
{
    public GameObject loadingMenu;
    public Slider slider;
    public Text loadingText;

    public void loadScene(string sceneName)
    {
        StartCoroutine(sceneLoadASync(sceneName));
    }
    IEnumerator sceneLoadASync(string sceneName)
    {
        var operation = SceneManager.LoadSceneAsync(sceneName);

        loadingMenu.SetActive(true);

        while(!operation.isDone)
        {
            // Unity reports load progress only up to 0.9 before activation, so it is rescaled:
            // 0.45 becomes 0.5 and shows "50%".
            float progress = Mathf.Clamp01(operation.progress / 0.9f);

            loadingText.text = "" + (int)(progress * 100f) + "%";
            slider.value = progress;

            yield return null;
        }
    }
}
