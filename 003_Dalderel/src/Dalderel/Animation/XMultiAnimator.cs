/*
 * An animator that drives any number of listeners: each step asks every listener to react to the
 * current Position.
 */
using System.Collections.Generic;

namespace Dalderel.Animation
{
    public class XMultiAnimator : XBaseAnimator
    {
        private readonly List<IXAnimationListener> _listeners = new List<IXAnimationListener>();

        public void AddListener(IXAnimationListener listener)
        {
            listener.Animator = this;
            _listeners.Add(listener);
        }

        protected override void Update()
        {
            for (int i = 0; i < _listeners.Count; i++)
            {
                _listeners[i].React();
            }
        }
    }
}
