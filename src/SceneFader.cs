/*
 * Fades a full-screen black image. On start it fades from opaque to clear, and FadeAndChangeScene
 * fades to opaque before loading the named scene. Alpha comes from Curv sampled over 0..1 at 1.25
 * units per second, so each fade takes about 0.8 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneFader : MonoBehaviour
{
    public Image            Img;
    public AnimationCurve   Curv;
    public static bool      FadeInProgress;
   
    void Start()
    {
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        FadeInProgress = false;

        float t = 1;
        while(t>0)
        {
            t -= Time.deltaTime * 1.25f;
            float a = Curv.Evaluate(t);
            Img.color = new Color(0,0,0,a);
            yield return 0;
        }
    }

    IEnumerator FadeOut(string Scene)
    {
        // FadeIn clears this flag; Player.Update skips all its logic while it is set.
        FadeInProgress = true;

        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 1.25f;
            float a = Curv.Evaluate(t);
            Img.color = new Color(0, 0, 0, a);
            yield return 0;
        }
        SceneManager.LoadScene(Scene);
    }

    public void FadeAndChangeScene(string Scene)
    {
        StartCoroutine(FadeOut(Scene));
    }
}
