/*
 * Coroutine callback type that receives a Unity WWW request and an error flag.
 */
using UnityEngine;
using System.Collections;

namespace RPU
{
    public delegate IEnumerator WWWDownloadCallback(WWW www, bool error);
}
