using UnityEngine;

namespace TsTween.Item
{
}
