/*
 * Supplies fixed recall-environment values, and its setters ignore any assignment.
 */
using Cyvelix.WebApi.Client.Services;
using System;
using System.IO;

namespace OblaDor.RecallManager.Design
{
	public class DesignRecallEnvironmentService :
			IRecallEnvironmentService
	{
		public Uri ShortNoticeListUri { get => new Uri(Path.Combine("http://", Environment.MachineName + ":8097")); set{} }
		public int PractitionerPositionAtStartup { get => 1; set{} }
	}
}
