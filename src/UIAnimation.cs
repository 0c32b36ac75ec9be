using UnityEngine;
using UnityEngine.EventSystems;

public abstract class UIAnimation : UIBehaviour
{
  [SerializeField] protected string key;
  [SerializeField] protected bool m_StartEnabled = true;

  // Whether the animation is two phase (uses forward animations, opening and closing.)
  public abstract bool isTwoPhase { get; }

  // Retrieves what key to send to the animator to animate this
  public virtual string animatorKey
  {
    get { return key; }
  }

  // should the component be active initially?
  public virtual bool startEnabled
  {
    get { return m_StartEnabled; }
  }

  // should the component stay active after the anim is done?
  public abstract bool keepActive { get; }

  public virtual UIAnimationEvent animEvent { get; protected set; }

  /// <summary>
  /// Animates the component to target phase.
  /// </summary>
  public virtual void AnimateTo(string target)
  {
    // Passes key directly, so overrides of animatorKey do not change this.
    MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition(key, target);
  }

  public abstract bool IsAnimationDoingNothing();

  /// <summary>
  /// Sets the animation curves on the target clips
  /// </summary>
  public abstract void SetAnimationCurve(AnimationClip clip, bool isIncoming, bool forceSinglePhase);

  protected override void Awake()
  {
    base.Awake();
    // Null when no UIAnimationEvent is on the same GameObject.
    animEvent = GetComponent<UIAnimationEvent>();
  }

  /// <summary>
  /// Sets the active state of the component.
  /// </summary>
  public virtual void SetActive(bool state)
  {
    gameObject.SetActive(state);
  }

  public string GetHierarchy(Transform startPoint)
  {
    string hierarchy = string.Empty;

    Transform parent = startPoint;

    // startPoint must sit under the UIAnimator, or parent becomes null and reading its name
    // throws.
    while (parent != MonoBehaviourSingleton<UIAnimator>.instance.transform)
    {
      // Prepends each name, so Button under Panel gives "Panel/Button"; the UIAnimator itself is
      // left out.
      hierarchy = parent.name + (hierarchy == string.Empty ? string.Empty : ("/" + hierarchy));

      parent = parent.parent;
    }

    return hierarchy;
  }
}
