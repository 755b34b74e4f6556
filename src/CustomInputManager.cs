/*
 * Emulates Unity-style smoothed input axes from pairs of keys. Each CustomInputAxis keeps its own
 * value, which changes only when UpdateAxis runs, so GetAxis reports the state from the last
 * update. GetAxisRaw and GetKeyUpped read the keyboard directly. The ScriptableObject holds the
 * list of axes, looks them up by name and updates them all together.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CustomInputAxis
{
    public string axisName;
    public KeyCode positiveKey;
    public KeyCode negativeKey;
    public float gravity = 3f;
    public float dead = 0.001f;
    public float sensitivity = 3f;
    public bool snap = false;
    private float currentValue;

    /// <summary>
    /// With sensitivity 3 and a 0.02 s step, the value rises by 0.06 per update and reaches 1 after
    /// about 17 updates. Once both keys are released, gravity pulls it back toward 0 at the same
    /// rate.
    /// </summary>
    public void UpdateAxis()
    {
        bool positiveKeyDown = Input.GetKey(positiveKey);
        bool negativeKeyDown = Input.GetKey(negativeKey);
        
        if (positiveKeyDown && negativeKeyDown)
        {
            currentValue = 0f;
        }
        else if (positiveKeyDown)
        {
            // With snap on, pressing against the current direction first resets the value to 0
            // instead of ramping back through zero.
            if (snap && currentValue < 0)
            {
                currentValue = 0f;
            }
            currentValue += sensitivity * Time.deltaTime;
        }
        else if (negativeKeyDown)
        {
            if (snap && currentValue > 0)
            {
                currentValue = 0f;
            }
            currentValue -= sensitivity * Time.deltaTime;
        }
        else
        {
            currentValue = Mathf.MoveTowards(currentValue, 0f, gravity * Time.deltaTime);
        }

        currentValue = Mathf.Clamp(currentValue, -1f, 1f);

        // Values smaller than dead read as exactly 0; for example, 0.0005 becomes 0 with the
        // default dead of 0.001.
        if (Mathf.Abs(currentValue) < dead)
        {
            currentValue = 0f;
        }
    }

    public float GetAxis()
    {
        return currentValue;
    }
    
    public float GetAxisRaw()
    {
        if (Input.GetKey(positiveKey) && Input.GetKey(negativeKey))
        {
            return 0;
        }
        if (Input.GetKey(positiveKey))
        {
            return 1;
        }
        if (Input.GetKey(negativeKey))
        {
            return -1;
        }

        return 0;
    }

    public bool GetKeyUpped()
    {
        if (Input.GetKeyUp(positiveKey))
        {
            return true;
        }

        return false;
    }
}

[CreateAssetMenu(fileName = "CustomInputManager", menuName = "Custom/Input Manager")]
public class CustomInputManager : ScriptableObject
{
    public List<CustomInputAxis> axis = new List<CustomInputAxis>();

    public float GetAxis(string axisName)
    {
        // Each lookup returns the first axis with a matching name; an unknown name gives 0 or
        // false.
        foreach (var customAxis in axis)
        {
            if (customAxis.axisName == axisName)
            {
                return customAxis.GetAxis();
            }
        }
        return 0f;
    }
    
    public float GetAxisRaw(string axisName)
    {
        foreach (var customAxis in axis)
        {
            if (customAxis.axisName == axisName)
            {
                return customAxis.GetAxisRaw();
            }
        }
        return 0f;
    }
    
    public bool GetKeyUpped(string axisName)
    {
        foreach (var customAxis in axis)
        {
            if (customAxis.axisName == axisName)
            {
                return customAxis.GetKeyUpped();
            }
        }
        return false;
    }

    public float UpdateAxis()
    {
        foreach (var customAxis in axis)
        {
            customAxis.UpdateAxis();
        }
        
        return 0f;
    }
}
