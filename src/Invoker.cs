/*
 * Runs actions queued from any thread at the point HandleTasks is called. Enqueuing and dequeuing
 * both lock the queue, and each action runs outside the lock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Invoker {
    private Queue<Action> tasks = new Queue<Action>();
    /// <summary>
    /// Each new Invoker overwrites this, so it points to the most recently constructed instance.
    /// </summary>
    public static Invoker ST;
    public   Invoker() {
        ST = this;
    }
    
    public void HandleTasks() {

        while (tasks.Count > 0) {
            Action task = null;
            lock (tasks) {
                if (tasks.Count > 0) {
                    task = tasks.Dequeue();
                }
            }
            // The task runs after the lock is released, so it can queue further tasks, and this
            // same loop runs those too.
            task();
        }
    }

    public void QueueOnMainThread(Action task) {
        lock (tasks) {
            tasks.Enqueue(task);
        }
    }
}
