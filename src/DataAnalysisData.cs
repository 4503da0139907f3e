/*
 * Carries the analytics platform name, app ID and channel ID that InitDataAnalysis reads.
 */
using UnityEngine;

public class DataAnalysisData
{
	public string platform;
	public string appId;
	public string channelId;
}
