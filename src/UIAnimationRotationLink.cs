using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using ExtensionMethods;
using UnityEngine.UI;

public class UIAnimationRotationLink : UIAnimationLink
{
	//creating euler angles frame by frame causes normal errors; better animate the quaternion components
	[SerializeField] //the values to set to
	protected Vector3 inValue;
	[SerializeField]
	protected Vector3 outValue;

	public Vector3 currIn		{ 
		get										{ return inValue; }
	}

	//a speed optimization - since rotational curves are slow
	private List<List<float>> cachedValues;

	public override void SetCurve (AnimationClip clip, string hierarchy, bool isAnimatingIn, bool twoPhaseAnimation)
	{
		// For a 1 second clip at 30 fps this is 30, giving 31 cached samples (0 through 30).
		float totalFrames 					= Mathf.Round(clip.length * (clip.frameRate));

		if(cachedValues == null)
		{
			cachedValues 					= new List<List<float>>();
			
			Quaternion inRot				= Quaternion.Euler(inValue);
			Quaternion outRot				= Quaternion.Euler(outValue);
			
			for(int i = 0; i<= totalFrames; ++i)
			{
				cachedValues.Add(new List<float>());
				// Samples go from outValue at index 0 to inValue at the last index.
				Quaternion sampleRot			= Quaternion.Lerp(outRot, inRot, i/totalFrames);
				
				for(int j = 0; j < 4; ++j)
				{
					cachedValues[cachedValues.Count-1].Add(sampleRot[j]);
				}
			}
		}

		//two phase animation? offset the start by half
		float offset						= twoPhaseAnimation ? isAnimatingIn ? 0.5f : 0f : 0f;
		//the changes necessary between animations
		float spacing						= (twoPhaseAnimation ? 0.5f : 1f)/clip.frameRate;

		string[] quatLetters			= new string[] {"x", "y", "z", "w"};


		for(int i = 0; i < 4; ++i)
		{
			//Generate and apply the curve for this quaternion component
			AnimationCurve curve		= new AnimationCurve();
			// Two-phase uses every second sample at half spacing, so the curve spans half the
			// clip: 0 to 0.5 out, or 0.5 to 1 in.
			for(int j = 0; j <= totalFrames; j+= twoPhaseAnimation ? 2 : 1)
			{
				// Animating out reads the cache backwards, from inValue to outValue.
				curve.AddKey(new Keyframe(offset + (j * spacing), cachedValues[(int)(isAnimatingIn ? j : totalFrames - j)][i]));
			}

			clip.SetCurve(hierarchy, typeof(Transform), "localRotation." + quatLetters[i], curve);
		}
	
	}
}
