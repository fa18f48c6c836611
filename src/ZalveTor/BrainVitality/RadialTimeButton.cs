/*
 * Picks an hour or a minute by dragging a knob around rotateAround, using the same circle
 * constraint, clockwise angle and top wrap guard as the feeling knob. The angle's percent, floored
 * to hundredths, fills the ring and is mapped to Time: 0–59 for minutes or 0–12 for hours, shown
 * as two digits.
 */
using UnityEngine;

namespace ZalveTor.BrainVitality
{
    public class RadialTimeButton : UIDragDropItem
    {
        public Transform rotateAround;
        public UISprite radialFillSprite;
        public UILabel label;
        private float radius;
        private float lastAngle;
        /// <summary>
        /// Selects the mapping: minutes when true, hours when false.
        /// </summary>
        public bool isMinutes = true;

        private float percent;
        public float Percent { get { return percent; } }

        private int time;
        public int Time { get { return time; } }

        protected override void Start()
        {
            base.Start();

            radius = (transform.position - rotateAround.position).magnitude;

            Vector3 dir = (transform.position - rotateAround.position).normalized;
            lastAngle = Vector2.Angle(Vector2.up, new Vector2(dir.x, dir.y));
            radialFillSprite.fillAmount = lastAngle / 360;

            // time is still 0 here, so hours show "12" and minutes show "00".
            if (!isMinutes)
            {
                label.text = "12";
            }
            else
            {
                label.text = string.Format("{0:00}", time);
            }
        }

        protected override void OnDragDropMove(Vector3 delta)
        {
            base.OnDragDropMove (delta);

            Vector3 dir = (transform.position - rotateAround.position).normalized;
            float ang = Vector2.Angle(Vector2.up, new Vector2(dir.x, dir.y));
            transform.position = rotateAround.position + (dir * radius);

            if (transform.position.x < rotateAround.position.x)
            {
                ang = 360 - ang;
            }

            // Pins the value at 0 or 360 when the knob crosses the top in one step, so it cannot
            // jump between empty and full.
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
            percent = ang / 360f;
            percent = Mathf.Floor(percent * 100) / 100f;
            radialFillSprite.fillAmount = percent;

            if (isMinutes)
            {
                // Multiplying by 59 keeps the result at most 59 even at a full turn. E.g. percent
                // 0.5 gives 29.
                time = Mathf.FloorToInt(59 * percent);
                label.text = string.Format("{0:00}", time);
            }
            else
            {
                time = Mathf.FloorToInt(12 * percent);
                // Hour 0 near the top is shown as "12", but Time still returns 0; a full turn
                // gives 12 itself.
                if (time == 0)
                {
                    label.text = "12";
                }
                else
                {
                    label.text = string.Format("{0:00}", time);
                }
            }
        }

    }
}
