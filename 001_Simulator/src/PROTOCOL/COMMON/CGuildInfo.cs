using UnityEngine;
using PROTOCOL;

namespace PROTOCOL.COMMON
{
}
