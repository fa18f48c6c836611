/*
 * Shows and hides a UI panel, optionally sliding it with a position tween, and lets subclasses
 * react through OnActivate and OnDeactivate. Start registers OnPositionFinished on the tween, so
 * after a reverse tween ends the GameObject is switched off if the panel is no longer active.
 */
using UnityEngine;

namespace ZalveTor.BrainVitality
{
	[RequireComponent(typeof(UIPanel))]
	public class BasePanel : MonoBehaviour 
	{
		private UIPanel cachedPanel;
        public TweenPosition positionTween;

        private bool isActive = false;

		public bool IsActive
		{
			get { return isActive; }
		}

        protected virtual void Start()
		{
            cachedPanel = gameObject.GetComponent<UIPanel>();
            if (positionTween != null)
            {
                positionTween.SetOnFinished(OnPositionFinished);
            }
        }

		void Update () 
        {
            
        }

        public virtual void EnableInput() { }
        public virtual void DisableInput() { }
		
        /// <summary>
        /// isActive is set first so a forward tween's finish callback leaves the object on. The
        /// panel is looked up lazily because Activate can run before Start.
        /// </summary>
        public void Activate()
		{
            isActive = true;

            //Reset the transform before the tween.
            transform.position = Vector3.zero;
            gameObject.SetActive(true);
            if (cachedPanel == null)
            {
                cachedPanel = gameObject.GetComponent<UIPanel>();
            }
            if (cachedPanel)
            {
                cachedPanel.enabled = true;
            }
			transform.position = Vector3.zero;
            if (positionTween != null)
            {
                positionTween.PlayForward();
                positionTween.enabled = true;
            }
			
			OnActivate();

		}

        public void Deactivate()
		{
            isActive = false;

			// With a tween, hiding is left to OnPositionFinished once the reverse tween finishes.
			if(positionTween != null)
			{
				positionTween.PlayReverse();
				positionTween.enabled = true;
			}
            else
            {
                gameObject.SetActive(true);
                if (cachedPanel == null)
                {
                    cachedPanel = gameObject.GetComponent<UIPanel>();
                }
                if (cachedPanel)
                {
                    cachedPanel.enabled = false;
                }
                // Without a tween, the object stays active with its panel disabled and is moved to
                // x = Screen.width * 21 / Screen.height; at 1024x768 that is 28.
                transform.position = new Vector3(
                    Screen.width * 10.5f * (2.0f / Screen.height), 0.0f, 0.0f);
            }
			
			OnDeactivate();
		}

	    protected virtual void OnActivate() { }
		protected virtual void OnDeactivate() { }



        public virtual void OnPositionFinished()
        {
            if(!isActive)
               gameObject.SetActive(false);
        }
	}
}
