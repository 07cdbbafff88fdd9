/*
 * Plain data holder that pairs an integer id with an integer value.
 */
using UnityEngine;

public class PushedNumber  {
    public int id;
    public int value;

    public PushedNumber() {

    }
}
