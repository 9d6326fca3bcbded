/*
 * Animates the title letters. Every frame each letter is offset from its starting anchored
 * position by Perlin noise scaled by strength. After one second, Splash fades the material colour
 * along the gradient and sets strength to 7.5 plus the fallOff sample. SetInitialPos must fill
 * originalPos before Update runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour
{
    public float distanceMultiplier = 1;
    public float strength = 1;
    public float speed = 1;


    public AnimationCurve fallOff;
    public Gradient fade;

    public Material titleMaterial;

    public bool restart;

    public RectTransform[] letter;
    private Vector2[] originalPos;

    private void Start()
    {
        titleMaterial.SetColor("_Color", fade.Evaluate(0));
        SetInitialPos();
        StartCoroutine(Splash());
    }

    IEnumerator Splash()
    {

        yield return new WaitForSeconds(1);

        // Both final and strength become 7.5, the base to which each fallOff sample is added.
        // Timer is capped at 1, so once it reaches 1 each frame keeps evaluating both curves at 1.
        float final = strength = 7.5f;
        strength += fallOff.Evaluate(0);


        float timer = 0;

        while(timer <= 1)
        {
            strength = final + fallOff.Evaluate(timer);
            titleMaterial.SetColor("_Color", fade.Evaluate(timer));
            timer = Mathf.Min(1, timer + Time.deltaTime * speed);
            yield return null;
        }

    }

    void SetInitialPos()
    {
        originalPos = new Vector2[letter.Length];

        for (int i = 0; i < letter.Length; i++)
        {
            originalPos[i] = letter[i].anchoredPosition;
        }
    }

    private void Update()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        for(int i = 0; i < letter.Length; i++)
        {
            letter[i].anchoredPosition = new Vector2
                (
                    originalPos[i].x + ((Mathf.PerlinNoise(i * distanceMultiplier, Time.time) * 2) - 1) * strength, 
                    originalPos[i].y + ((Mathf.PerlinNoise(Time.time, i * distanceMultiplier) * 2) - 1) * strength
                );
        }
    }
}
