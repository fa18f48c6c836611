/*
 * Turns a dragged knob into a 1.0–10.0 feeling score. The knob is held on a circle around
 * rotateAround, and its clockwise angle from the top becomes a percent. That percent drives the
 * fill ring, score label, face frame and a heading from DataManager. The label and submit button
 * stay off until the first drag.
 */
using UnityEngine;

namespace ZalveTor.BrainVitality
{
    public class RadialFeelingButton : UIDragDropItem
    {
        public Transform rotateAround;
        public UISprite radialFillSprite;
        public UISpriteAnimation faceIconAnimation;
        public UILabel label;
        public UILabel feelingLabel;
        public UIButton submitButton;
        private float radius;
        private float lastAngle;

        private float percent;
        public float Percent { get { return percent; } }

        public string baseText = "I am feeling ";

        protected override void Start()
        {
            base.Start();

            // The distance set in the scene becomes the fixed radius that the knob is snapped back
            // to on every move.
            radius = (transform.position - rotateAround.position).magnitude;

            Vector3 dir = (transform.position - rotateAround.position).normalized;
            lastAngle = Vector2.Angle(Vector2.up, new Vector2(dir.x, dir.y));
            // Vector2.Angle here is unsigned, so the starting fill reflects an angle in 0–180.
            radialFillSprite.fillAmount = lastAngle / 360;

            label.enabled = false;
            submitButton.isEnabled = false;

            if (faceIconAnimation != null)
            {
                faceIconAnimation.SetFrame(0);
            }
            
            if (feelingLabel != null)
            {
                feelingLabel.text = baseText;
            }
        }

        protected override void OnDragDropMove(Vector3 delta)
        {
            base.OnDragDropMove (delta);

            Vector3 dir = (transform.position - rotateAround.position).normalized;
            float ang = Vector2.Angle(Vector2.up, new Vector2(dir.x, dir.y));
            transform.position = rotateAround.position + (dir * radius);

            // Vector2.Angle is unsigned (0–180), so left of centre the angle is mirrored to run
            // clockwise 0–360 from the top.
            if (transform.position.x < rotateAround.position.x)
            {
                ang = 360 - ang;
            }

            // Crossing the top in one step would jump the value between empty and full, so it is
            // pinned at 0 or 360 and the knob is snapped to the top.
            if (ang > 270 && lastAngle < 90)
            {
                ang = 0;
                transform.position = rotateAround.position + Vector3.up * radius;
            }
            else if (ang < 90 && lastAngle > 270)
            {
                ang = 360;
                transform.position = rotateAround.position + Vector3.up * radius;
            }

            lastAngle = ang;
            percent = ang / 360;
            // Floored to hundredths. E.g. 180° gives 0.5, score 1 + 4.5 = 5.5, shown as "5.5", and
            // face frame 5.
            percent = Mathf.Floor(percent * 100) / 100;
            radialFillSprite.fillAmount = percent;
            label.text = string.Format("{0:0.0}", System.Math.Truncate((1 + (percent * 9)) * 10) / 10);
            label.enabled = true;
            submitButton.isEnabled = true;

            if (faceIconAnimation != null)
            {
                int frame = Mathf.FloorToInt(1 + (percent * 9));
                faceIconAnimation.SetFrame(frame);
            }
            
            if (feelingLabel != null)
            {
                int frame = Mathf.FloorToInt(1 + (percent * 9));
                // frame runs from 1 to 10, reaching 10 only at 360°, so FeelingHeadings needs ten
                // entries.
                feelingLabel.text = baseText + DataManager.Instance.FeelingHeadings[frame - 1];
            }
        }

    }
}
