/*
 * Client for the IEnvoiSMS service contract, built on SmsClient with its net.tcp binding for the
 * given address.
 */
using System;
using System.ServiceModel;
using PeltaTro.Sms;

namespace OblaDor.Sms.XClient
{
	public class EnvoiSmsClient : SmsClient<IEnvoiSMS>
	{
		public EnvoiSmsClient(EndpointAddress address)
			: base(SmsClient<IEnvoiSMS>.CreateBinding(address.Uri), address)
		{
		}

	}
}
