using UnityEngine;

namespace PROTOCOL.COMMON
{
}
