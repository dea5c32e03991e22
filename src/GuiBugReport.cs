/*
 * Builds a bug report from two input fields. CreateFile writes device details, the summary and the
 * details to a text file under the persistent data path, then SendNudes mails them with that file
 * attached. The send is synchronous, so the calling frame waits until the server accepts the
 * message or throws.
 */
using UnityEngine;
using System.IO;
using System;
using UnityEngine.UI;
using SmartLocalization;
using System.Net.Mail;


public class GuiBugReport : MonoBehaviour {
	
	public InputField summaryText;
	public InputField detailedText;
	
	public string systemInfo;
	public string smtpHost = "smtp.gmail.com";
	public int smtpPort = 587;
	private string sendingAddress = "bugreport@mail.example";
    
    private string receivingAddress = "bugreport@mail.example";
    
    private string emailPassword = "YOUR_EMAIL_PASSWORD";

	/// <summary>
	/// Computed on every access. Both methods use it, so the file that is written is the one that
	/// gets attached.
	/// </summary>
	private string LogPath { get { return Path.Combine(Application.persistentDataPath, "logfile.txt"); } }

	/// <summary>
	/// Writes the device info and report text to the persistent data folder, then mails the
	/// summary and details with that file attached.
	/// </summary>
	public void CreateFile(){
		StreamWriter myWriter = new StreamWriter(LogPath);
		myWriter.WriteLine("Device Type: "+ SystemInfo.deviceType);
		myWriter.WriteLine("Device Model: " + SystemInfo.deviceModel);
		myWriter.WriteLine("Graphics Version: "+ SystemInfo.graphicsDeviceVersion);
		myWriter.WriteLine("Graphics Device Name: "+ SystemInfo.graphicsDeviceName);
		myWriter.WriteLine("VRAM:" + SystemInfo.graphicsMemorySize);
		myWriter.WriteLine("Summary: " + summaryText.text);
		myWriter.WriteLine("Explaination: " + detailedText.text);
		// Closed before mailing so the text is flushed and the attachment can open the file.
		myWriter.Close();
		SendNudes();
	}
	public void SendNudes(){
		
		Debug.Log("SendMail()");
		
		MailMessage mail = new MailMessage();
        mail.From = new MailAddress(sendingAddress);
        mail.To.Add(new MailAddress(receivingAddress));
        mail.Subject = summaryText.text;
        mail.Body = detailedText.text;
        if (File.Exists(LogPath)) mail.Attachments.Add(new Attachment(LogPath));
		
		SmtpClient smtpServer = new SmtpClient(smtpHost);
        smtpServer.Port = smtpPort;
        smtpServer.Credentials = new System.Net.NetworkCredential(sendingAddress , emailPassword );
        smtpServer.EnableSsl = true;
        
        smtpServer.Send(mail);
        // Disposing the message also releases the attachment's file stream.
        mail.Dispose();
		Debug.Log("success");
		
        
	}
}
