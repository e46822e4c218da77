/*
 * Base for the WCF clients: it builds a net.tcp binding and opens a separate channel, Proxy, from
 * its own ChannelFactory beside the channel ClientBase keeps. Proxy's state changes are forwarded
 * through events of the same names, which hide those of ClientBase, so subscribers hear about
 * Proxy and not the base channel.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace OblaDor.Sms.XClient
{
	public class SmsClient<TChannel> : ClientBase<TChannel>
		where TChannel : class
	{

		/// <summary>
		/// Any other scheme throws, so a derived client given a non-net.tcp address fails in its
		/// constructor. The binding has no security, size limits at int.MaxValue, one-minute
		/// timeouts and a reliable session that retries three times.
		/// </summary>
		protected static Binding CreateBinding(Uri hostAddress)
        {
			if (hostAddress.Scheme != "net.tcp")
				throw new NotImplementedException("Les services hors net.tcp ne sont pas disponibles");


			var reliableSession = new ReliableSessionBindingElement()
			{
				MaxRetryCount = 3,
				FlowControlEnabled = true
			};

			return new NetTcpBinding(SecurityMode.None)
			{
				MaxReceivedMessageSize = int.MaxValue,
				MaxBufferSize = int.MaxValue,
				OpenTimeout = TimeSpan.FromMinutes(1),
				CloseTimeout = TimeSpan.FromMinutes(1),
				ReceiveTimeout = TimeSpan.FromMinutes(1),
				SendTimeout = TimeSpan.FromMinutes(1),
				ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas()
				{
					MaxArrayLength = int.MaxValue,
					MaxBytesPerRead = int.MaxValue,
					MaxDepth = int.MaxValue,
					MaxStringContentLength = int.MaxValue
				},
				ReliableSession = new OptionalReliableSession(reliableSession)
			};
        }

		public TChannel Proxy { get; set; }

		public SmsClient(Binding binding, EndpointAddress address) :
			base(binding, address)
		{
			// Proxy is set and its events hooked before the constructor returns.
			CreateProxy(binding, address);
		}

		protected void CreateProxy(Binding binding, EndpointAddress address)
		{
			var factory = new ChannelFactory<TChannel>(binding, address);

			Proxy = factory.CreateChannel();

			((ICommunicationObject)Proxy).Closed +=
				new EventHandler(OnClosed);
			((ICommunicationObject)Proxy).Closing +=
				new EventHandler(OnClosing);
			((ICommunicationObject)Proxy).Faulted +=
				new EventHandler(OnFaulted);
			((ICommunicationObject)Proxy).Opened +=
				new EventHandler(OnOpened);
			((ICommunicationObject)Proxy).Opening +=
				new EventHandler(OnOpening);
		}

		/// <summary>
		/// Reports Proxy's state, which can differ from the State of ClientBase.
		/// </summary>
		public CommunicationState CommState
		{
			get
			{
				return ((ICommunicationObject)Proxy).State;
			}
		}

		public new event EventHandler Closed;
		public new event EventHandler Closing;
		public new event EventHandler Faulted;
		public new event EventHandler Opened;
		public new event EventHandler Opening;

		/// <summary>
		/// Each of these handlers passes the Proxy on as sender to any subscriber.
		/// </summary>
		void OnClosed(object o, EventArgs e)
		{
			if (Closed != null)
				Closed(o, e);
		}
		void OnClosing(object o, EventArgs e)
		{
			if (Closing != null)
				Closing(o, e);
		}
		void OnFaulted(object o, EventArgs e)
		{
			if (Faulted != null)
				Faulted(o, e);
		}
		void OnOpened(object o, EventArgs e)
		{
			if (Opened != null)
				Opened(o, e);
		}
		void OnOpening(object o, EventArgs e)
		{
			if (Opening != null)
				Opening(o, e);
		}
	}

}
