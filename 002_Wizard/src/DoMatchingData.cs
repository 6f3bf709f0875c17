/*
 * Response for a matching request: state, timeout and retry periods, battle ID and node server
 * URL.
 */
using System;

public class DoMatchingData : HeaderData
{
	public DoMatchingDetail data;
}

public class DoMatchingDetail
{
	public int matchingState;
	public int timeoutPeriod;
	public int retryPeriod;
	public String battleId;
	public String nodeServerUrl;
	public int finishLoadTask_MatchingState;
}
