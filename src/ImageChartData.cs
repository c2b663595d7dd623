/*
 * Filters the image chart's defs by image type into a new list, kept in chart order and empty when
 * nothing matches.
 */
using System.Collections.Generic;

public class ImageChartData : ChartDataObject<ImageDef, ImageChartData>
{
	//-------------------------
	public static List<ImageDef> GetAllImagesByType(ImageType inType)
	{
		List<ImageDef> images = new List<ImageDef>();
		for (int i = 0;i < instance.defList.Count; i++)
		{
			if (instance.defList[i].imageType == inType)
			{
				images.Add(instance.defList[i]);
			}
		}

		return images;
	}
}
