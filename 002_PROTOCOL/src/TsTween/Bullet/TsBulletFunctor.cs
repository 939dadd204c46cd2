/*
 * Parameter sets for curved bullet paths: a sine curve with one height and a top location, a sine
 * curve with minimum and maximum height and distance bounds, and a third curve with a top location
 * and top scaler.
 */
using UnityEngine;


namespace TsTween.Bullet
{
	namespace Functor
	{
		public interface ISineCurveParam{
			float CurveHeight { get; set; }
			float TopLocation { get; set; }
		}

		public interface ISineCurveExParam{
			float TopLocation { get; set; }
			float Min_height { get; set; }
			float Max_height { get; set; }
			float Min_dist { get; set; }
			float Max_dist { get; set; }

		}
		
		public interface ISyraraCurveParam{
			float TopLocation { get; set; }
			float TopScaler { get; set; }
		}
	}


}
