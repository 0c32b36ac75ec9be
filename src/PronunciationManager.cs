/*
 * Maps object IDs to voice-over clips and plays them through the main camera's AudioSource. Start
 * fills the ID-to-clip-name table from an XML resource and finds the source. The lookup methods
 * parse an object name into an ID and test it against that table, and the file check also loads
 * the clip. The last loaded clip and its name are shared between PlaySound and
 * DoesSoundFileExistForObject, so a clip loaded by either is reused by the next PlaySound for the
 * same name. Update watches the source each frame and raises soundHasFinished when playback stops.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class PronunciationManager : MonoBehaviourSingleton<PronunciationManager>
{
    private const string resourcePath = "voiceovers/";
    private const string linkXMLPath = "VOLinks";
    /// <summary>
    /// Object ID to clip file name, filled only in Start, so every lookup below needs Start to have
    /// run first.
    /// </summary>
    Dictionary<string, string> clipLinks;
    string currentVOName;

    AudioClip currentVO;
    AudioSource soundSource;
    /// <summary>
    /// Playing state from the previous frame, compared with the current one to catch the moment
    /// playback stops.
    /// </summary>
    private bool wasPlaying;
    public UnityEngine.Events.UnityEvent soundHasFinished;

    void Start()
    {
        clipLinks = new Dictionary<string, string>();
        ReadLinks(linkXMLPath);

        soundSource = GameObject.Find("Main Camera").GetComponent("AudioSource") as AudioSource;
    }

    void Update()
    {
        // True only on the frame the source goes from playing to stopped, so the event fires once
        // per finished clip.
        if (wasPlaying && !soundSource.isPlaying)
        {
            if( soundHasFinished != null )
            {
                soundHasFinished.Invoke();
            }
        }

        wasPlaying = soundSource.isPlaying;

    }

    public void PlaySound(string objectID)
    {
        if( clipLinks.ContainsKey(objectID))
        {
            string clipName = clipLinks[objectID];
            Debug.Log("Playing clip: " + clipName + " for " + objectID);
            // Loads from Resources only when nothing is cached or the requested clip name differs
            // from the cached one.
            if (currentVO == null || currentVOName != clipName)
            {
                Debug.Log("Loading clip...");
                currentVOName = clipName;
                currentVO = Resources.Load<AudioClip>(resourcePath + clipName);
            }

            if (soundSource != null && currentVO != null)
            {
                Debug.Log("Playing clip...");
                soundSource.clip = currentVO;
                soundSource.Play();
            }
        }
    }

    public bool DoesSoundExistForObject(string objectName)
    {
        string objectID;
        return DoesSoundExistForObject(objectName, out objectID);
    }

    bool DoesSoundExistForObject(string objectName, out string id_number)
    {
        bool soundExists = false;

        // Only the text after the first tilde is parsed; a name without a tilde reports no sound
        // and leaves id_number null.
        int tildePos = objectName.IndexOf("~");
        id_number = null;

        //== Part I: IMAT sound file (id_number) ==============================
        if ( tildePos != -1)
        {
            //Get part after the tilde (first two numbers are IMAT ID, third part is dissection)
            id_number = objectName.Substring(tildePos + 1, objectName.Length - (tildePos + 1));

            //Remove 'at' symbol that appears on some objects (e.g. Semitendinosus@ )
            id_number = id_number.Replace("@", System.String.Empty);

            //E.g. Sesamoid coronalA
            if ((id_number.IndexOf("coronal")) > 0)
            {
                // Cuts from one character before the marker, dropping its separator:
                // "123_coronalA" has "coronal" at index 4, so Substring(0, 3) keeps "123". A
                // marker at index 0 fails the > 0 test and is left in place.
                id_number = id_number.Substring(0, id_number.IndexOf("coronal") - 1);
            }

            if ((id_number.IndexOf("sagittal")) > 0)
            {
                id_number = id_number.Substring(0, id_number.IndexOf("sagittal") - 1);
            }

            soundExists = clipLinks.ContainsKey(id_number);
        }

        return soundExists;
    }

    public bool DoesSoundExistForID( string objID )
    {
        return clipLinks.ContainsKey(objID);
    }

    //== Part II: Resource found? ==========================
    public bool DoesSoundFileExistForObject( string objectName )
    {
        string objectID;
        bool soundFileExists = DoesSoundExistForObject(objectName, out objectID);

        if (soundFileExists)
        {
            //Check the resource exists (a few pieces are missing)
            string clipName = clipLinks[objectID];
            // The loaded clip becomes the cached one, so a later PlaySound for this clip name
            // plays it without loading again.
            currentVOName = clipName;
            currentVO = Resources.Load<AudioClip>(resourcePath + clipName);

            //No clip? Do not enable this object
            if (currentVO == null)
            {
                soundFileExists = false;
            }
        }

        return soundFileExists;
    }

    void ReadLinks( string fileName )
    {
        //Read from file
        string objectID = string.Empty;
        string clipFileName = string.Empty;

        UtilityFunctions.LoadXmlElementOnly(fileName, (textReader) =>
        {
            objectID = textReader.GetAttribute("id");
            clipFileName = textReader.GetAttribute("file");

            // An entry with no id is skipped, and for a repeated id the first entry read is kept.
            if ( (objectID != null) && (!clipLinks.ContainsKey(objectID)))
            {
                //Add
                clipLinks.Add(objectID, clipFileName);
            }
        }
        );
    }
}
