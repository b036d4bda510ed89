/*
 * Declares two callback delegate shapes, each ending in an optional parameter that defaults to
 * null.
 */
using App.Enum;
using CustomServer;
using Welmeza.Tracker;
using UnityEngine;

namespace App.Net
{
    public delegate void OnRecv(object sender, string err, string body = null);
    public delegate void OnNetRecv(string result, string reply, ReqBase reqBase = null);
}
