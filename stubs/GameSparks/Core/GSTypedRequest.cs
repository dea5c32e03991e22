// Stand-in for the GameSparks SDK's request/response bases (GSRequest, GSTypedRequest, GSTypedResponse) that the generated classes derive from.
using System;
using System.Collections.Generic;

namespace GameSparks.Core
{
	public class GSRequest : GSObject
	{
		internal readonly GSInstance instance;

		public GSRequest(GSInstance instance, string requestType) : base(requestType)
		{
			this.instance = instance ?? GS.Instance;
		}

		public bool Durable { get; set; }
	}

	public abstract class GSTypedRequest<TRequest, TResponse>
		where TRequest : GSTypedRequest<TRequest, TResponse>
		where TResponse : GSTypedResponse
	{
		protected readonly GSRequest request;

		protected GSTypedRequest(string requestType) : this(GS.Instance, requestType) { }

		protected GSTypedRequest(GSInstance instance, string requestType)
		{
			request = new GSRequest(instance, requestType);
		}

		public IDictionary<string, object> JSONData => request.BaseData;

		public string JSONString => request.JSON;

		public TRequest SetDurable(bool durable)
		{
			request.Durable = durable;
			return (TRequest)this;
		}

		public TRequest SetScriptData(GSData scriptData)
		{
			request.AddObject("scriptData", scriptData);
			return (TRequest)this;
		}

		public void Send(Action<TResponse> callback) => Send(callback, callback);

		public void Send(Action<TResponse> successCallback, Action<TResponse> errorCallback)
		{
			request.instance.Send(request, answer =>
			{
				var response = (TResponse)BuildResponse(answer);
				(response.HasErrors ? errorCallback : successCallback)?.Invoke(response);
			});
		}

		protected virtual GSTypedResponse BuildResponse(GSObject response)
		{
			return (GSTypedResponse)Activator.CreateInstance(typeof(TResponse), (GSData)response);
		}
	}

	public class GSTypedResponse
	{
		protected readonly GSData response;

		public GSTypedResponse(GSData response)
		{
			this.response = response ?? new GSData();
		}

		public IDictionary<string, object> JSONData => response.BaseData;

		public string JSONString => response.JSON;

		public string RequestId => response.GetString("requestId");

		public bool HasErrors => response.ContainsKey("error");

		public GSData Errors => response.GetGSData("error");

		public GSData ScriptData => response.GetGSData("scriptData");
	}
}
