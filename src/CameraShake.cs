/*
 * Shakes this transform's local position for a short time. initShake records the rest position and
 * starts a countdown. Update then offsets the position each frame by a random point inside a
 * sphere of radius shakeAmount, and restores the rest position when the countdown runs out.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
public class CameraShake : MonoBehaviour
{
    private Transform camTransform;
    public float shakeDuration = 0f;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;
    bool shakeIsActive = false;

    void Awake()
    {
        camTransform = (Transform)GetComponent(typeof(Transform));
    }

    public void initShake()
    {
        // The rest position is captured only when no shake runs, so a call mid-shake keeps it.
        if (!shakeIsActive)
        {
            originalPos = camTransform.localPosition;
        }
        shakeIsActive = true;
        // Each call resets the countdown, so with decreaseFactor 1 the shake lasts about 0.5
        // seconds from the latest call.
        shakeDuration = 0.5f;
    }

    public void initShake(float shakeAmount)
    {
        // Overwrites the public amount, so later calls without an argument keep this strength.
        this.shakeAmount = shakeAmount;
        initShake();
    }

    void Update()
    {
        if(!shakeIsActive)
        {
            return;
        }

        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeIsActive = false;
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
        }
    }
}
