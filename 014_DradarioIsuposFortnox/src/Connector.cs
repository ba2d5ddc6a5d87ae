using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FortnoxAPILibrary;
using Dradario.Isupos.Fortnox.EndOfDay;
using FortnoxAPILibrary.Connectors;
using log4net;

namespace Dradario.Isupos.Fortnox
{
	/// <summary>
	/// Each call creates its own library connector, so the credentials set through AccessToken
	/// apply to every call made after it.
	/// </summary>
	public class Connector
	{
		/// <summary>
		/// Hemligt om man får tillgång till bokföringen utan användarens samtycke.
		/// Finns inget sätt att komma åt med medgivande utan att vara en app på Fortnox.
		/// </summary>
		private const string CLIENT_SECRET = "YOUR_CLIENT_SECRET";
		private string accessToken;
		public string AccessToken
		{
			get { return accessToken; }
			set
			{
				// The token and client secret go into the library's shared ConnectionCredentials,
				// so setting this on one Connector affects all Connectors.
				ConnectionCredentials.AccessToken = value;
				ConnectionCredentials.ClientSecret = CLIENT_SECRET;
				accessToken = value;
			}
		}

		/// <summary>
		/// Om denna egenskap är satt så kommer fildatasystemet användas som cache ifall
		/// Fortnox inte är tillgängliga.
		/// </summary>
		public string FileCachePath { get; set; }

		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Lista på alla filer som håller på att processsas av datasystemet.
		/// Den används för att förhindra flera samtida försök att läsa samma fil.
		/// </summary>
		private static List<QuarantineFileInfo> cacheFileQuarantine = new List<QuarantineFileInfo>();

		public Connector()
		{
		}

		public Connector(string accessToken)
		{
			AccessToken = accessToken;
			// An empty cache path makes the cache directory resolve relative to the working
			// directory.
			FileCachePath = "";
		}

		public Connector(string accessToken, string fileCachePath)
		{
			AccessToken = accessToken;
			FileCachePath = fileCachePath;
		}


		/// <summary>
		/// Register an EOD with the supplied data.
		/// </summary>
		/// <param name="report">A sammary of all date withing an EOD</param>
		public void RegisterEODReport(Report report)
		{
			// Every failure of Create leads to an exception here; a report is cached only when
			// Create throws, not when Fortnox answers with an error.
			VoucherConnector connector = new VoucherConnector();
			List<VoucherRow> rows = new List<VoucherRow>();

			foreach (EndOfDay.Account account in report.Accounts)
			{
				rows.Add(new VoucherRow
				{
					Account = account.Number,
					Description = "",
					Debit = (account.AccountType == AccountType.Debit ? account.Amount.ToString() : "0").Replace(",", "."),
					Credit = (account.AccountType == AccountType.Credit ? account.Amount.ToString() : "0").Replace(",", "."),
					CostCenter = account.CostCenter,
					Project = account.Project
				});
			}

			Voucher newVoucher = new Voucher
			{
				Description = report.Description,
				TransactionDate = report.TransactionDate.ToString("yyyy-MM-dd"),
				VoucherSeries = report.VoucherSeries,
				VoucherRows = rows,
				Comments = report.Note,
				CostCenter = report.CostCenter,
				Project = report.Project
			};

			try
			{
				connector.Create(newVoucher);
			}
			catch (Exception exp)
			{

				// A report read back from the cache has IsCachedToFile true, so a failed resend
				// does not write a second copy.
				if (report.IsCachedToFile)
				{
					// Send failed but caching was already done earlier
					log.Debug(string.Format("Unable to create voucher in Fortnox for [{0} ({1})]. Will try to send it later.", report.Description, report.TransactionDate), exp);
				}
				else
				{
					log.Debug(string.Format("Unable to create voucher in Fortnox for [{0} ({1})]. Will store the EOD in file cache and try to send it later.", report.Description, report.TransactionDate), exp);
					// If caching itself fails, the FortnoxException thrown there replaces the one
					// below.
					StoreEODReportInFileCache(report);
				}

				// Always inform the caller that communication with Fortnox failed.
				throw new FortnoxException();
			}

			// Fortnox replied but refused the voucher; resending would fail the same way, so
			// nothing is cached.
			if (connector.HasError)
			{
				log.Error(string.Format("Voucher was not created. Fortnox replied nicly so the EOD is not cahced to file. Message from Fortnox:\nCode: {0}\nError: {1}\nMessage: {2}", connector.Error.Code, connector.Error.Error, connector.Error.Message));
				throw new FortnoxCommunicationException(connector.Error.Message);
			}
		}

		/// <summary>
		/// Store an EOD report to file if no cache file allready exist for this day and pos.
		/// </summary>
		/// <param name="report"></param>
		private void StoreEODReportInFileCache(Report report)
		{
			// Create directory if it doesn't exist
			if (!System.IO.Directory.Exists(FileCachePath))
			{
				try
				{
					log.Debug(string.Format("Cache file path {0} does not exist.", FileCachePath));
					System.IO.Directory.CreateDirectory(FileCachePath);
					log.Debug(string.Format("Created file path {0}.", FileCachePath));
				}
				catch (Exception exp)
				{
					log.Error("Unable to create cache file directory: " + FileCachePath, exp);
					throw new FortnoxException("EOD report not cached to disk.");
				}
			}

			// Create filename
			string fileName = string.Format(@"{0}\{1}_{2}_{3:yyyyMMddhhmmss}.xml", FileCachePath, report.CashRegisterId, report.ReportId, report.TransactionDate);
			// already exists?
			if (System.IO.File.Exists(fileName))
			{
				// An existing file counts as the cached copy of this report and is not
				// overwritten.
				log.Debug(string.Format("EOD report not stored to file, because there is already a file called {0}.", fileName));
				return;
			}

			// Write the report object to file.
			try
			{
				// Set before serializing so the flag is stored in the file and read back on
				// resend.
				report.IsCachedToFile = true;
				log.Debug(string.Format("Storing EOD report to file {0}", fileName));

				using (System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName))
				{
					System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(report.GetType());
					x.Serialize(writer, report);
				}
			}
			catch (Exception exp)
			{
				log.Error("Unable to serialize EOD report to file: " + fileName, exp);
				throw new FortnoxException("EOD report not cached to disk.");
			}
		}

		/// <summary>
		/// Resend all EOD reports that didn't get through to Fortnox at the initial attempt.
		/// </summary>
		public void ResendAllCachedFiles()
		{
			if (!System.IO.Directory.Exists(FileCachePath))
			{
				return;
			}

			// Files are matched with tokens in the static quarantine list, so each token keeps its
			// own retry schedule per file.
			foreach (string file in System.IO.Directory.GetFiles(FileCachePath, "*.xml"))
			{
				System.IO.FileInfo fileInfo = new System.IO.FileInfo(file);
				// The list is static and shared by all instances, and entries are never removed,
				// even after their file is deleted.
				QuarantineFileInfo quarantineFile = cacheFileQuarantine.FirstOrDefault(x => x.Filename == file && x.AccessToken == this.AccessToken);
				if (quarantineFile == null)
				{
					quarantineFile = new QuarantineFileInfo(this.AccessToken, file);
					cacheFileQuarantine.Add(quarantineFile);
				}

				// Reading Resend counts an attempt and restarts its delay whenever it returns
				// true, so it must be read only once per file and pass.
				if (quarantineFile.Resend)
				{
					if (!quarantineFile.MarkForDelete)
					{
						log.Info(string.Format("Trying to resend EOD report cachefile: {0} to Fortnox.", file));

						// Valid size?
						if (fileInfo.Length > 10)
						{
							// Deserialize the file into an Report object
							using (System.IO.StreamReader reader = new System.IO.StreamReader(file))
							{
								Report report = new Report();

								try
								{
									System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(report.GetType());
									// DTD processing is prohibited and no resolver is used, so a
									// cache file cannot pull in outside entities.
									report = (Report)x.Deserialize(System.Xml.XmlReader.Create(reader, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null }));
								}
								catch (Exception)
								{
									log.Fatal(string.Format("File {0} is not a EOD report cache file. It has been marked for deletion.", file));
									quarantineFile.MarkForDelete = true;
								}

								if (!quarantineFile.MarkForDelete)
								{
									try
									{
										// Since the report is flagged as cached, a failure here
										// only throws and the file stays for a later pass.
										this.RegisterEODReport(report);
										// Reached only when Fortnox took the voucher; the file is
										// then deleted below.
										quarantineFile.MarkForDelete = true;
									}
									catch (Exception exp)
									{
										log.Error(string.Format("An error occured when trying to send EOD report cache file {0} to Fortnox", file), exp);
									}
								}
							}
						}
						else
						{
							log.Fatal(string.Format("File {0} is not a EOD report cache file. It has been marked for deletion.", file));
							quarantineFile.MarkForDelete = true;
						}

						if (quarantineFile.MarkForDelete)
						{
							DeleteCacheFile(file);
						}
					}
				}
			}
		}

		/// <summary>
		/// Delete cache file.
		/// </summary>
		/// <param name="filename">The full path to file to be deleted.</param>
		private void DeleteCacheFile(string filename)
		{
			try
			{
				System.IO.File.Delete(filename);
			}
			catch (Exception exp)
			{
				// The quarantine entry keeps MarkForDelete set, so a file that could not be
				// deleted is skipped on every later pass.
				log.Fatal(string.Format("File {0} couldn't be deleted! It will be ignored from now on.", filename), exp);
			}
		}

		/// <summary>
		/// Gets a list of all active Accounts.
		/// </summary>
		/// <returns>Dictionary of accounts (code, name)</returns>
		public Dictionary<string, string> GetActiveAcounts()
		{
			var retList = new Dictionary<string, string>();

			try
			{
				// toPage starts at 1 and is replaced by TotalPages from the first reply, so the
				// loop reads every page of 500.
				int fromPage = 1, toPage = 1;

				AccountConnector connector = new AccountConnector();
				connector.Limit = 500;

				for (int i = fromPage; i <= toPage; i++)
				{
					connector.Page = i;
					Accounts accounts = connector.Find();
					toPage = Int32.Parse(accounts.TotalPages);
					foreach (AccountSubset account in accounts.AccountSubset)
					{
						if (Boolean.Parse(account.Active))
						{
							// Add throws on a duplicate number; the catch below then returns
							// whatever was gathered so far.
							retList.Add(account.Number, account.Description);
						}
					}
				}
			}
			catch
			{
				// Return an empty list if unable to retreive the acounts from Fortnox
			}

			return retList;
		}


		/// <summary>
		/// Validates an account and gets its name if valid
		/// </summary>
		/// <param name="account">The account to validate</param>
		/// <returns>The account name if valid, otherwise null.</returns>
		public AccountInformation ValidateAccount(string account)
		{
			AccountInformation retInfo = null;

			AccountConnector connector = new AccountConnector();
			// Returns null when the library yields no account; exceptions from the call are not
			// caught.
			FortnoxAPILibrary.Account acc = connector.Get(account);
			if (acc != null)
			{
				retInfo = new AccountInformation();
				retInfo.Description = acc.Description;
				retInfo.Number = acc.Number;
			}

			return retInfo;
		}

		/// <summary>
		/// Checks to see if the cost center is valid.
		/// </summary>
		/// <param name="costCenter">Cost center to check</param>
		/// <returns>True if active, false otherwise</returns>
		public bool ValidateCostCenter(string costCenter)
		{
			bool retBool = false;

			CostCenterConnector connector = new CostCenterConnector();
			CostCenter costCenterResult = null;
			costCenterResult = connector.Get(costCenter);

			if (costCenterResult != null)
			{
				// Boolean.Parse throws on a value that is not true or false; this method does not
				// catch it.
				Boolean activeCostCenter = Boolean.Parse(costCenterResult.Active);
				if (activeCostCenter)
				{
					retBool = true;
				}
			}

			return retBool;
		}

		/// <summary>
		/// Gets a list of all active Cost centres
		/// </summary>
		/// <returns>Dictionary of cost centres (code, name)</returns>
		public SortedDictionary<string, string> GetCostCenterList()
		{
			var retList = new SortedDictionary<string, string>();

			try
			{
				int fromPage = 1, toPage = 1;

				CostCenterConnector costCenterConnector = new CostCenterConnector();
				costCenterConnector.Limit = 500;

				for (int i = fromPage; i <= toPage; i++)
				{
					costCenterConnector.Page = i;
					CostCenters costCenters = costCenterConnector.Find();
					toPage = Int32.Parse(costCenters.TotalPages);
					foreach (CostCenterSubset costCenter in costCenters.CostCenterSubset)
					{
						if (Boolean.Parse(costCenter.Active))
						{
							retList.Add(costCenter.Code, costCenter.Description);
						}
					}
				}
			}
			catch
			{
				// Return an empty list if unable to retreive the acounts from Fortnox
			}

			return retList;
		}

		/// <summary>
		/// Gets a list of all Voucher series
		/// </summary>
		/// <returns>Dictionary of Voucher series (code, name)</returns>
		public SortedDictionary<string, string> GetVoucherSeriesList()
		{
			var retList = new SortedDictionary<string, string>();

			try
			{
				int fromPage = 1, toPage = 1;

				VoucherSeriesConnector connector = new VoucherSeriesConnector();
				connector.Limit = 500;

				for (int i = fromPage; i <= toPage; i++)
				{
					connector.Page = i;
					VoucherSeriesCollection series = connector.Find();
					toPage = Int32.Parse(series.TotalPages);
					foreach (VoucherSeriesSubset item in series.VoucherSeriesSubset)
					{
						// Only show the user created voucher series
						if (Boolean.Parse(item.Manual))
						{
							retList.Add(item.Code, item.Description);
						}
					}
				}
			}
			catch
			{
				// Return an empty list if unable to retreive the acounts from Fortnox
			}

			return retList;
		}

		/// <summary>
		/// Gets a list of all active Projects
		/// </summary>
		/// <returns>Dictionary of Projects (code, name)</returns>
		public SortedDictionary<string, string> GetProjectList()
		{
			var retList = new SortedDictionary<string, string>();

			try
			{
				int fromPage = 1, toPage = 1;


				ProjectConnector connector = new ProjectConnector();
				connector.Limit = 500;

				for (int i = fromPage; i <= toPage; i++)
				{
					connector.Page = i;
					Projects projects = connector.Find();
					toPage = Int32.Parse(projects.TotalPages);
					foreach (ProjectSubset item in projects.ProjectSubset)
					{
						// Only ongoing projects are listed; the value shows description with start
						// and end dates.
						if (item.Status == ProjectConnector.Status.ONGOING.ToString())
						{
							retList.Add(item.ProjectNumber, string.Format("{0} ({1} - {2})", item.Description, item.StartDate, item.EndDate));
						}
					}
				}
			}
			catch
			{
				// Return an empty list if unable to retreive the acounts from Fortnox
			}

			return retList;
		}

		/// <summary>
		/// Checks the validity of a project.
		/// </summary>
		/// <param name="project">Project Code to validate.</param>
		/// <returns>True if valid</returns>
		public bool ValidateProject(string project)
		{
			bool retBool = false;

			ProjectConnector connector = new ProjectConnector();
			Project projectResult = connector.Get(project);

			if (projectResult != null)
			{
				DateTime startDate = DateTime.Parse(projectResult.StartDate);
				DateTime endDate = string.IsNullOrEmpty(projectResult.EndDate) ? DateTime.MaxValue.Date : DateTime.Parse(projectResult.EndDate);

				if (projectResult.Status == ProjectConnector.Status.ONGOING)
				{
					// The end date is stretched by 23 hours so a project stays valid on most of
					// its last day.
					if (startDate <= DateTime.Now && endDate.AddHours(23) >= DateTime.Now)
					{
						retBool = true;
					}
				}
			}

			return retBool;

		}


		/// <summary>
		/// Checks to see if the voucher series is valid.
		/// </summary>
		/// <param name="series">Series to check</param>
		/// <returns>True if active, false otherwise</returns>
		public bool ValidateVoucherSeries(string series)
		{
			bool retBool = false;

			VoucherSeriesConnector connector = new VoucherSeriesConnector();
			VoucherSeries seriesResult = connector.Get(series);

			if (seriesResult != null)
			{
				Boolean manualSeries = Boolean.Parse(seriesResult.Manual);
				if (manualSeries)
				{
					retBool = true;
				}
			}

			return retBool;
		}

		/// <summary>
		/// Gets name and organisation number.
		/// </summary>
		/// <returns></returns>
		public string GetCompanyInfo()
		{
			string companyInfo = null;

			CompanySettingsConnector connector = new CompanySettingsConnector();

			CompanySettings companySettings = connector.Get();
			// Throws if no settings come back, since companySettings is used without a null check.
			companyInfo = companySettings.Name + " (" + companySettings.OrganizationNumber + ")";

			return companyInfo;
		}

		public string RegisterAuthorizationCode(string authCode)
		{
			var retVal = "";
			var authConnector = new AuthorizationConnector();

			// Trades the authorization code and client secret for an access token, which is
			// returned as is.
			retVal = authConnector.GetAccessToken(authCode, CLIENT_SECRET);

			return retVal;
		}
	}
}
