/*
 * Plays the game's visual effects: pooled gold bursts and gain-gold canvases are reused by taking
 * the first one not in use, while experience and glow particles are created per call. An
 * experience particle flies to a fixed HUD point found in Awake and, on arrival, awards its
 * experience through Game_Manager.IncreaseExp. The gold rain plays while the 5x earnings boost
 * runs and fades out over five seconds after StopGoldRainParticle.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Particles_Manager : MonoBehaviour
{
    [Header("REFERENCES")]
    public Game_Manager game_Manager;

    // ------------ GOLD ROTATION
    [Header("CONSUMABLE PARTICLES")]
    public GameObject[] GoldParticles;

    // ------------ EXP_PARTICLES
    [Header("EXP PARTICLE")]
    public RectTransform expParticleRectTrans;
    public GameObject    expParticle;
    public ParticleSystem expExplodeParticle;

    // ------------ GLOW_PARTICLE
    [Header("GLOW PARTICLE")]
    public GameObject glowParticle;

    // ------------ TRASH_PARTICLE
    [Header("TRASH PARTICLE")]
    public ParticleSystem trashParticle;

    // ------------ GAIN_GOLD_CANVAS
    [Header("GAIN GOLD CANVAS")]
    public GameObject[] gainGoldGameObjects;
    CustomGainGoldCanvas[] gainGoldCanvases;

    // ------------ GOLD_RAIN_PARTICLE
    [Header("GLOW PARTICLE")]
    public ParticleSystem goldRainParticle;

    /// <summary>
    /// Captured once in Awake from expParticleRectTrans, so later moves of that transform do not
    /// change where particles fly.
    /// </summary>
    Vector2 expParticleDestination;

    /// <summary>
    /// Cached GameObject, Transform and ParticleSystem of each pooled gold particle, so
    /// PlayGoldParticle needs no GetComponent calls.
    /// </summary>
    ParticlesValues[] GolgParticlesValues;
    private void Awake()
    {
        InitializeParticlesValues();

        expParticleDestination = expParticleRectTrans.position;

        expExplodeParticle.transform.position = expParticleRectTrans.position;

        gainGoldCanvases = new CustomGainGoldCanvas[gainGoldGameObjects.Length];

        for (int i = 0; i < gainGoldGameObjects.Length; ++i)
        {
            gainGoldCanvases[i] = new CustomGainGoldCanvas(gainGoldGameObjects[i]);
        }
    }

    void InitializeParticlesValues()
    {
        GolgParticlesValues = new ParticlesValues[GoldParticles.Length];
        for (int i = 0; i < GoldParticles.Length; ++i)
        {
            ParticlesValues particlesValues = new ParticlesValues();
            particlesValues.thisGO = GoldParticles[i];
            particlesValues.thisTransform = GoldParticles[i].transform;
            particlesValues.thisParticle = GoldParticles[i].GetComponent<ParticleSystem>();
            GolgParticlesValues[i] = particlesValues;
        }
    }

    public void PlayGoldParticle(Transform pointer)
    {
        Vector3 pos = pointer.position;
        Quaternion rot = Quaternion.identity;

        int size = GolgParticlesValues.Length;

         // Takes the first particle not playing; if all are busy, nothing is shown.
         for (int i = 0; i < size; ++i)
        {
            if(!GolgParticlesValues[i].thisParticle.isPlaying)
            {
                GolgParticlesValues[i].thisTransform.position = pos;
                GolgParticlesValues[i].thisTransform.rotation = rot;
                GolgParticlesValues[i].thisParticle.Play();
                break;
            }
        }
    }

    public void PlayGlowParticle(Vector2 position)
    {
        GameObject glow = Instantiate(glowParticle);
        glow.transform.position = position;
    }

    public void PlayTrashParticle()
    {
        trashParticle.Play();
    }

    public void PlayGainGoldEffect(string gold, Vector2 position)
    {
        int size = gainGoldCanvases.Length;
        // Uses the first inactive canvas; if every canvas is active, the effect is skipped.
        for (int i = 0; i < size; ++i)
        {
            if (!gainGoldCanvases[i].gameObject.activeInHierarchy)
            {
                gainGoldCanvases[i].Animation1(gold, position);
                break;
            }
        }
    }

    public void PlayExpParticle(Vector2 origin, int exp)
    {
        // Flight time is the distance divided by 8, so 40 units takes 5 seconds.
        float time = Vector2.Distance(origin, expParticleDestination) / 8;

        GameObject go = Instantiate(expParticle);
        go.transform.position = origin;
        go.GetComponent<ParticleSystem>().Play();  
        go.transform.DOMove(expParticleDestination, time).SetEase(Ease.InCubic).OnComplete(() =>
        {
            StartCoroutine(DisableExpParticle(go, exp));
        });

    }

    /// <summary>
    /// Experience is granted on arrival. Emission is stopped rather than destroying at once, so
    /// visible particles live out, and the object is destroyed after the system's main duration.
    /// </summary>
    IEnumerator DisableExpParticle(GameObject go, int exp)
    {
        game_Manager.IncreaseExp(exp);

        ParticleSystem thisParticle = go.GetComponent<ParticleSystem>();
        var emissionModule = thisParticle.emission;
        emissionModule.rateOverTime = 0;
        emissionModule.SetBursts(new ParticleSystem.Burst[0]);

        // Explode
        expExplodeParticle.Play();

        yield return new WaitForSeconds(thisParticle.main.duration);
        Destroy(go);
    }

    public void PlayGoldRainParticle()
    {
        var emissionModule = goldRainParticle.emission;
        emissionModule.rateOverTime = 20;

        goldRainParticle.Play();

        // A pending delayed stop is cancelled, so restarting the rain within five seconds of
        // stopping keeps it running; cancelling by name works because it was started by name.
        StopCoroutine("DisableGoldRainParticle");
    }

    public void StopGoldRainParticle()
    {
        var emissionModule = goldRainParticle.emission;
        emissionModule.rateOverTime = 0;

        // Emission drops to zero first and the system stops five seconds later, so falling coins
        // can finish.
        StartCoroutine("DisableGoldRainParticle");
    }

    IEnumerator DisableGoldRainParticle()
    {
        yield return new WaitForSeconds(5);
        goldRainParticle.Stop();
    }
}

/// <summary>
/// Plain holder for one pooled gold particle.
/// </summary>
public class ParticlesValues
{
    public GameObject thisGO;
    public Transform thisTransform;
    public ParticleSystem thisParticle;
}
