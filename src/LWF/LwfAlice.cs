/*
 * LWF animated Alice character. Awake loads the movie named by m_lwfName from its directory, can
 * jump the root to a start label, and starts a blink timer that reschedules itself. Each action
 * method plays the matching root label and records it in m_status. A call for the action already
 * current is skipped unless force is set, so repeated calls don't restart the animation.
 * SetPosition places the object with a downward offset and derives depth from y.
 */
using System;

namespace LWF
{
using System.IO;

using UnityEngine;

[ExecuteInEditMode]
public class LwfAlice : LWFObject 
{
        public string m_lwfName;
        public string m_startLabelName;
        private string m_status = string.Empty;

        void Awake ()
        {
            // "chars/alice" gives "chars/"; a bare name gives an empty path, and no slash is
            // added.
            var goPath = Path.GetDirectoryName(m_lwfName);
            if (goPath.Length > 0) { goPath += "/"; }

            base.Load(m_lwfName,
                goPath,
                string.Empty,
                0.0f,
                0.0001f,
                0,
                null,
                null,
                true,
                true,
                null,
                null,
                null,
                null,
                null,
                null,
                "LWF");

            // 開始ラベル指定
            if (m_startLabelName != null)
            {
                // Only null skips this; an empty label name is still passed on.
                GotoAndPlayMovie("_root", m_startLabelName, false);
            }

            Invoke("UpdateBlink", 1.0f);
        }

        /// <summary>
        /// Passes force false, so nothing restarts if Alice is already running.
        /// </summary>
        void OnAnimationRun () 
        {
            Run(false);
        }

        void OnAnimationIdle ()
        {
            Idle(false);
        }

        public void SetPosition(Vector3 pos)
        {
			// The offset is applied before depth is computed: y 1 becomes 0.65 and z becomes 6.5.
			pos.y -= 0.35f;// カメラアジャスト
			pos.z = pos.y * 10;
            gameObject.transform.position = pos;
        }

        public void UpdateBlink ()
        {
            // Blinks only while active and while the face movie is on frame 1. Setting m_status to
            // "blink" means the next action call plays even if that action was current before the
            // blink.
            if ((gameObject.activeSelf) && (lwf.SearchMovieInstance("_root.face").currentFrame == 1)) {
                GotoAndPlayMovie("_root.face", "blink", false);
                m_status = "blink";
            }
            // Reschedules itself every 0.5 to 3 s at random, so the checks continue for the
            // component's lifetime.
            Invoke("UpdateBlink", UnityEngine.Random.Range(0.5f, 3f));
        }

        public void Run (bool force = false)
        {
            if ((m_status != "run") || force)
            {
                GotoAndPlayMovie("_root", "run", false);
                m_status = "run";
            }
        }

        public void Idle (bool force = false)
        {
            if ((m_status != "idle") || force)
            {
                GotoAndPlayMovie("_root", "idle", false);
                m_status = "idle";
            }
        }

        public void Burst (bool force = false)
        {
            if ((m_status != "burst") || force)
            {
                GotoAndPlayMovie("_root", "burst", false);
                m_status = "burst";
            }
        }

        public void Slip (bool force = false)
        {
            if ((m_status != "slip") || force)
            {
                GotoAndPlayMovie("_root", "slip", false);
                m_status = "slip";
            }
        }

        public void Sleep (bool force = false)
        {
            if ((m_status != "sleep") || force)
            {
                GotoAndPlayMovie("_root", "sleep", false);
                m_status = "sleep";
            }
        }

        public void Wakeup(bool force = false)
        {
            if ((m_status != "wakeup") || force)
            {
                GotoAndPlayMovie("_root", "wakeup", false);
                m_status = "wakeup";
            }
        }

		public void Standup(bool force = false)
		{
			if ((m_status != "standup") || force)
			{
				GotoAndPlayMovie("_root", "standup", false);
				m_status = "standup";
			}
		}

		public void Sitdown(bool force = false)
		{
			if ((m_status != "sitdown") || force)
			{
				GotoAndPlayMovie("_root", "sitdown", false);
				m_status = "sitdown";
			}
		}


        public void setAlpha(float newAlpha)
        {
            // Sets the alpha of the whole root movie at once.
            lwf._root.alpha = newAlpha;
        }
}

} // namespace
