/*
 * Wraps the service client to fetch the user's weekly challenge asynchronously and report the
 * outcome as one typed event. GetWeeklyChallengeAsync signs the user Guid with a hash and starts
 * the request. The client's completion event reaches a private handler. That handler folds
 * cancellation, transport errors and parse errors into a single event-args object and then raises
 * WeeklyChallengeRetrieved.
 */
using System;
using WeeklyChallenge.Exceptions;
using WeeklyChallengeServiceClient.Hashing;
using WeeklyChallengeServiceClient.ServiceClient;
using WP7ServiceFramework.ClientBase.ServiceClient;
using WP7ServiceFramework.DataTypes;
using SException = System.Exception;
using System.Runtime.Serialization;
using System.Xml;

namespace WeeklyChallenge
{
    public class WeeklyChallengeRetriever
    {
		public event EventHandler<WeeklyChallengeRetrievedEventArgs> WeeklyChallengeRetrieved;

		private WeeklyChallengeClient _client;
		private ChickenGuid _userId;

		public WeeklyChallengeRetriever(Uri baseUri, ChickenGuid userId) {
			_userId = userId;
			_client = new WeeklyChallengeClient(baseUri);
			_client.WeeklyChallengeRetrieved += new EventHandler<ServiceClientOperationEventArgs>(_client_WeeklyChallengeRetrieved);
		}

		public WeeklyChallengeRetriever(ChickenGuid userId)
			: this(Config.WeeklyChallengeServiceBaseUri, userId) {
		}

		public void GetWeeklyChallengeAsync() {
			// The hash is computed over the same Guid that is sent with the request.
			var hash = WeeklyChallengeMessageHasher.ComputeHashGetWeeklyChallenge(_userId.Guid);
			_client.GetWeeklyChallengeAsync(_userId.Guid, hash);
		}

		private void _client_WeeklyChallengeRetrieved(object sender, ServiceClientOperationEventArgs e) {
			var ea = new WeeklyChallengeRetrievedEventArgs();

			// Cancellation is checked first, so a canceled call reports no error even when the
			// client also supplies one.
			if (e.Canceled) {
				ea.Canceled = true;
			}
			else if (e.Error != null) {
				HandleWeeklyChallengeRetrievalException(ea, e.Error);
			}
			else {
				try {
					// Only parse failures are caught here and are wrapped as
					// WeeklyChallengeParseException; transport errors were wrapped as
					// WeeklyChallengeRetrievalException above.
					var response = WeeklyChallengeFactory.CreateWeeklyChallengeResponse(e.Response);
					ea.HasChallenge = response.HasChallenge;

					// WeeklyChallenge stays null when the response reports no challenge.
					if (ea.HasChallenge) {
						ea.WeeklyChallenge = response.WeeklyChallenge;
					}
				}
				catch (SerializationException ex) {
					HandleWeeklyChallengeParseException(ea, ex);
				}
				catch (XmlException ex) {
					HandleWeeklyChallengeParseException(ea, ex);
				}
			}

			// The event is raised after every handled branch, so subscribers receive success,
			// error and cancellation the same way.
			if (WeeklyChallengeRetrieved != null) {
				WeeklyChallengeRetrieved(this, ea);
			}
		}

		/// <summary>
		/// Delegates to the client; if the call then completes as canceled, the handler reports
		/// Canceled through the usual event.
		/// </summary>
		public void CancelAsync() {
			_client.CancelAsync();
		}

		public bool IsBusy {
			get {
				return _client.IsBusy;
			}
		}

		private void HandleWeeklyChallengeRetrievalException(WeeklyChallengeRetrievedEventArgs ea, SException ex) {
			ea.Error = new WeeklyChallengeRetrievalException("An error has occured while retrieving the challenge of the week.", ex);
		}

		private void HandleWeeklyChallengeParseException(WeeklyChallengeRetrievedEventArgs ea, SException ex) {
			ea.Error = new WeeklyChallengeParseException("An error has occured while parsing the challenge of the week response.", ex);
		}
    }
}
