using System;
using System.Collections.Generic;

using UnityEngine;


namespace Branovia.BitcoinDealer.Library.Common
{
    /// <summary>
    /// Runs actions handed in from any thread, such as an ad plug-in's callbacks, in the main loop.
    /// </summary>
    public class ThreadHelper : MonoBehaviour
    {
        private readonly Queue<Action> _actions = new Queue<Action>();


        public void Enqueue(Action action)
        {
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }


        private void Update()
        {
            while (true)
            {
                Action action;
                lock (_actions)
                {
                    if (_actions.Count == 0)
                    {
                        return;
                    }
                    action = _actions.Dequeue();
                }
                action();
            }
        }
    }
}
