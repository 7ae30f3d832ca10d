/*
 * Reads and writes vCard files. ReadVCF parses a file line by line into vCardContent values, one
 * per BEGIN/END pair, and WriteVCF turns one vCardContent into a version 3.0 card file. Reading
 * first rejoins folded and soft-broken lines. It then splits each line at its first ':' into
 * ';'-separated parameter and value parts, and dispatches on the property name through a lookup
 * table. TypePresent does the case-insensitive parameter matching during reading. GenerateUID
 * builds an identifier from the name and the clock, and GetCardRevisionDate parses the REV text
 * back into a DateTime.
 */
using System;
using System.Collections;

namespace zalrador.vcard
{
	/// <summary>
	/// Contains methods for reading and writing vCard (vcf) defined files conforming to the RFC2426 standard.
	/// </summary>
	public class vCard
	{
		public vCard()
		{
		}

		#region Private Static Methods

		/// <summary>
		/// Case-insensitive substring test, not a token match: "TYPE=WORK,VOICE" contains "work",
		/// so it returns true, and any longer word that contains typeFind matches as well.
		/// </summary>
		private static bool TypePresent(string typeDefinitionString, string typeFind)
		{
			string typeDefLower=typeDefinitionString.ToLower();
			string typeFindLower=typeFind.ToLower();
			int pos=typeDefLower.IndexOf(typeFindLower);
			if (pos==-1)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		#endregion

		#region Public Static Methods

		/// <summary>
		/// The method used to read a file with a relative file path. Returns a queue containing vCardStructure structures, with one structure for each vCard in the file.
		/// </summary>
		/// <param name="vcfPath"></param>
		/// <returns></returns>
		public static Queue ReadVCF(string vcfPath)
		{
			// Maps each supported property name to the case number the switch below uses. The
			// lookup is exact and case-sensitive, so a name is skipped if it has another case, has
			// a group prefix such as "item1.EMAIL", or is absent from the table, like BDAY.
			Hashtable fieldHash=new Hashtable(46,0.5F);
			fieldHash.Add("BEGIN",0);
			fieldHash.Add("END",1);
			fieldHash.Add("NICKNAME",2);
			fieldHash.Add("FN",3);
			fieldHash.Add("N",4);
			fieldHash.Add("ADR",5);
			fieldHash.Add("LABEL",6);
			fieldHash.Add("TEL",7);
			fieldHash.Add("EMAIL",8);
			fieldHash.Add("MAILER",9);
			fieldHash.Add("TITLE",10);
			fieldHash.Add("ROLE",11);
			fieldHash.Add("ORG",12);
			fieldHash.Add("CATEGORIES",13);
			fieldHash.Add("NOTE",14);
			fieldHash.Add("PRODID",15);
			fieldHash.Add("REV",16);
			fieldHash.Add("SORT-STRING",17);
			fieldHash.Add("UID",18);
			fieldHash.Add("URL",19);
			fieldHash.Add("VERSION",20);
			fieldHash.Add("CLASS",21);

			// Returns null both for a missing file and for one that cannot be opened; an empty
			// queue means the file opened but held no card ending in END.
			if (!System.IO.File.Exists(vcfPath))
			{
				return null;
			}

			Queue vCardQ=new Queue();
			System.IO.StreamReader sr;

			try
			{
				sr=System.IO.File.OpenText(vcfPath);
			}
			catch(Exception e)
			{
				Console.WriteLine("Error opening "+vcfPath+"\r\n"+e.ToString());
				return null;
			}

			string vcfLine;
			// Lines before the first BEGIN fill this initial value, but it is queued only when an
			// END is seen.
			vCardContent v=new vCardContent();

			while ((vcfLine=sr.ReadLine())!=null)
			{
				// A trailing '=' marks a soft line break: it is dropped and the next physical line
				// appended, repeating while the joined line still ends in '='. For example
				// "NOTE:a=" followed by "b" becomes "NOTE:ab".
				while (vcfLine.EndsWith("="))
				{
					vcfLine=vcfLine.Remove(vcfLine.Length-1,1);
					vcfLine+=sr.ReadLine();
				}
				// A line that starts with a space or a tab continues the line before it, without
				// that first character.
				while (sr.Peek()==' ' || sr.Peek()=='\t')
				{
					vcfLine+=sr.ReadLine().Substring(1);
				}

				// Only the first ':' separates name from value, so colons inside the value, as in
				// a URL, survive. Example: "TEL;TYPE=work,voice:123" gives keys
				// ["TEL","TYPE=work,voice"] and fields ["123"]. Lines without ':' are ignored.
				int pos=vcfLine.IndexOf(":");
				if (pos>=0)
				{
					string key=vcfLine.Substring(0,pos);
					string[] keys=key.Split(';');
					string ftmp=vcfLine.Substring(pos+1,vcfLine.Length-(pos+1));
					string[] fields=ftmp.Split(';');

					//Deal with multiline field contents
					for (int i=0;i<fields.Length;i++)
					{
						// Backslash-comma-space becomes CRLF, and the encoded "=0A" and "=0D"
						// become LF and CR. This runs after the ';' split, so an escaped ';' has
						// already been split apart by this point.
						fields[i]=fields[i].Replace("\\, ","\r\n");
						fields[i]=fields[i].Replace("=0A","\n");
						fields[i]=fields[i].Replace("=0D","\r");
					}

					object fieldIndex=fieldHash[keys[0]];
					if (fieldIndex==null)
					{
						continue;
					}

					// String.Split always returns at least one element, so fields[0] exists in
					// every case, including FN and VERSION, which read it unchecked.
					switch((int)fieldIndex)
					{
						case 0:		//BEGIN
							// Each BEGIN starts a fresh value, discarding what the previous one
							// held, and records the source path in it.
							v=new vCardContent();
							v.fileName=vcfPath;
							break;
						case 1:		//END
							// vCardContent is a struct, so Enqueue stores a boxed copy; later
							// assignments to v do not change the card already queued.
							vCardQ.Enqueue(v);
							break;
						case 2:		//NICKNAME
							if (fields.Length<=0)
							{
								break;
							}
							// Nicknames are comma-separated inside the first ';' part, so
							// "NICKNAME:Bob,Bobby" yields a two-element string array.
							string[] tmpStringArray=fields[0].Split(',');
							v.NICKNAME=System.Array.CreateInstance(typeof(string),tmpStringArray.Length);
							for (int i=0;i<tmpStringArray.Length;i++)
							{
								v.NICKNAME.SetValue(tmpStringArray[i],i);
							}
							break;
						case 3:		//FN
							v.FN=fields[0];
							break;
						case 4:		//N
							if (fields.Length>0)
							{
								// The N parts are positional: family, given, additional names,
								// prefixes, suffixes. Parts missing at the end leave those fields
								// as they were.
								v.N.FamilyName=fields[0];
							}
							if (fields.Length>1)
							{
								v.N.GivenName=fields[1];
							}
							if (fields.Length>2)
							{
								v.N.AdditionalNames=fields[2];
							}
							if (fields.Length>3)
							{
								v.N.HonorificPrefixes=fields[3];
							}
							if (fields.Length>4)
							{
								v.N.HonorificSuffixes=fields[4];
							}
						break;
						case 5:		//ADR
							ADR_Definition dADR=new ADR_Definition();
							// Every parameter part is scanned, and a later test overrides an
							// earlier one in the same group: with both "home" and "work" present,
							// work is kept because it is tested last.
							foreach(string tmp in keys)
							{
								if (TypePresent(tmp,"dom"))
								{
									dADR.DeliveryTypeGeo=DELIVERY_TYPE_GEO.dom;
								}
								if (TypePresent(tmp,"intl"))
								{
									dADR.DeliveryTypeGeo=DELIVERY_TYPE_GEO.intl;
								}
								if (TypePresent(tmp,"postal"))
								{
									dADR.DeliveryTypePhysical=DELIVERY_TYPE_PHYSICAL.postal;
								}
								if (TypePresent(tmp,"parcel"))
								{
									dADR.DeliveryTypePhysical=DELIVERY_TYPE_PHYSICAL.parcel;
								}
								if (TypePresent(tmp,"home"))
								{
									dADR.LocationType=LOCATION.home;
								}
								if (TypePresent(tmp,"work"))
								{
									dADR.LocationType=LOCATION.work;
								}
							}
							// Address parts are positional: "ADR;TYPE=home:;;1 Main
							// St;Town;;12345;Land" gives an empty PO box and extended address,
							// street "1 Main St", locality "Town", an empty region, post code
							// "12345" and country "Land".
							if (fields.Length>0)
							{
								dADR.POBox=fields[0];
							}
							if (fields.Length>1)
							{
								dADR.ExtendedAddress=fields[1];
							}
							if (fields.Length>2)
							{
								dADR.StreetAddress=fields[2];
							}
							if (fields.Length>3)
							{
								dADR.Locality=fields[3];
							}
							if (fields.Length>4)
							{
								dADR.Region=fields[4];
							}
							if (fields.Length>5)
							{
								dADR.PostCode=fields[5];
							}
							if (fields.Length>6)
							{
								dADR.Country=fields[6];
							}
							// Lists are created only when first needed, so a card with no address
							// lines keeps ADR null, which WriteVCF uses to skip the property.
							if (v.ADR==null)
							{
								v.ADR=new ArrayList();
							}

							v.ADR.Add(dADR);
						break;
						case 6:		//LABEL
							// LABEL takes the same type parameters as ADR but keeps only the first
							// value part, as one address text.
							LABEL_Definition dLABEL=new LABEL_Definition();
							foreach(string tmp in keys)
							{
								if (TypePresent(tmp,"dom"))
								{
									dLABEL.DeliveryTypeGeo=DELIVERY_TYPE_GEO.dom;
								}
								if (TypePresent(tmp,"intl"))
								{
									dLABEL.DeliveryTypeGeo=DELIVERY_TYPE_GEO.intl;
								}
								if (TypePresent(tmp,"postal"))
								{
									dLABEL.DeliveryTypePhysical=DELIVERY_TYPE_PHYSICAL.postal;
								}
								if (TypePresent(tmp,"parcel"))
								{
									dLABEL.DeliveryTypePhysical=DELIVERY_TYPE_PHYSICAL.parcel;
								}
								if (TypePresent(tmp,"home"))
								{
									dLABEL.LocationType=LOCATION.home;
								}
								if (TypePresent(tmp,"work"))
								{
									dLABEL.LocationType=LOCATION.work;
								}
							}
							if (fields.Length>0)
							{
								dLABEL.Address=fields[0];
							}
							if (v.LABEL==null)
							{
								v.LABEL=new ArrayList();
							}
							v.LABEL.Add(dLABEL);
						break;
						case 7:		//TEL
							TEL_Definition tTEL=new TEL_Definition();
							// Flags accumulate, so "TYPE=cell,voice" sets both IsCell and IsVoice.
							// For the location, test order decides: car beats work, which beats
							// home.
							foreach(string tmp in keys)
							{
								if (TypePresent(tmp,"msg"))
								{
									tTEL.IsVoiceMessageCapable=true;
								}

								if (TypePresent(tmp,"home"))
								{
									tTEL.LocationType=LOCATION.home;
								}
								if (TypePresent(tmp,"work"))
								{
									tTEL.LocationType=LOCATION.work;
								}
								if (TypePresent(tmp,"car"))
								{
									tTEL.LocationType=LOCATION.car;
								}
								if (TypePresent(tmp,"voice"))
								{
									tTEL.IsVoice=true;
								}
								if (TypePresent(tmp,"fax"))
								{
									tTEL.IsFax=true;
								}
								if (TypePresent(tmp,"cell"))
								{
									tTEL.IsCell=true;
								}
								if (TypePresent(tmp,"video"))
								{
									tTEL.IsVideo=true;
								}
								if (TypePresent(tmp,"pager"))
								{
									tTEL.IsPager=true;
								}
								if (TypePresent(tmp,"bbs"))
								{
									tTEL.IsBBS=true;
								}
								if (TypePresent(tmp,"modem"))
								{
									tTEL.IsModem=true;
								}
								if (TypePresent(tmp,"isdn"))
								{
									tTEL.IsISDN=true;
								}
								if (TypePresent(tmp,"pcs"))
								{
									tTEL.IsPCS=true;
								}
							}
							if (fields.Length>0)
							{
								tTEL.TelephoneNumber=fields[0];
							}
							if (v.TEL==null)
							{
								v.TEL=new ArrayList();
							}
							v.TEL.Add(tTEL);
						break;
						case 8:		//EMAIL
							EMAIL_Definition eEMAIL=new EMAIL_Definition();
							// The address assignment and the list creation run inside this loop
							// over keys; since keys always holds at least the property name, the
							// list exists before the Add below. With both "internet" and "x400"
							// present, x400 is kept.
							foreach(string tmp in keys)
							{
								if (TypePresent(tmp,"pref"))
								{
									eEMAIL.IsPref=true;
								}
								if (TypePresent(tmp,"internet"))
								{
									eEMAIL.EmailType=EMAIL_TYPE.internet;
								}
								if (TypePresent(tmp,"x400"))
								{
									eEMAIL.EmailType=EMAIL_TYPE.x400;
								}
								if (fields.Length>0)
								{
									eEMAIL.EmailAddress=fields[0];
								}
								if (v.EMAIL==null)
								{
									v.EMAIL=new ArrayList();
								}
							}
							v.EMAIL.Add(eEMAIL);
						break;
						case 9:		//MAILER
							if (fields.Length>0)
							{
								v.MAILER=fields[0];
							}
						break;
						case 10:	//TITLE
							if (fields.Length>0)
							{
								v.TITLE=fields[0];
							}
						break;
						case 11:	//ROLE
							if (fields.Length>0)
							{
								v.ROLE=fields[0];
							}
						break;
						case 12:	//ORG
							if (fields.Length<=0)
							{
								break;
							}
							// Each ';' part becomes one element, so "ORG:Acme;Sales" gives the
							// elements "Acme" and "Sales".
							v.ORG=System.Array.CreateInstance(typeof(string),fields.Length);
							for (int i=0;i<fields.Length;i++)
							{
								v.ORG.SetValue(fields[i],i);
							}
							break;
						case 13:	//CATEGORIES
							if (fields.Length<=0)
							{
								break;
							}
							if (v.CATEGORIES==null)
							{
								v.CATEGORIES=new ArrayList();
							}
							// Only the first ';' part is split on ','; repeated CATEGORIES lines
							// append to the same list.
							v.CATEGORIES.AddRange((fields[0].Split(',')));
							break;
						case 14:	//NOTE
							// A note is one value, so its ';' parts are joined again, and "\;"
							// becomes ';'.
							if (fields.Length>0)
							{
								v.NOTE=String.Join(";",fields).Replace("\\;",";");
							}
							break;
						case 15:	//PRODID
							if (fields.Length>0)
							{
								v.PRODID=fields[0];
							}
							break;
						case 16:	//REV
							if (fields.Length>0)
							{
								v.REV=fields[0];
							}
							break;
						case 17:	//SORT-STRING
							if (fields.Length>0)
							{
								v.SORT_STRING=fields[0];
							}
							break;
						case 18:	//UID
							if (fields.Length>0)
							{
								v.UID=fields[0];
							}
							break;
						case 19:	//URL
							if (fields.Length>0)
							{
								v.URL=fields[0];
							}
							break;
						case 20:	//VERSION
							v.VERSION=fields[0];
							break;
						case 21:	//CLASS
							// As with CATEGORIES, comma-separated values from every CLASS line are
							// appended to one list.
							if (fields.Length==0)
							{
								break;
							}
							if (v.CLASS==null)
							{
								v.CLASS=new ArrayList();
							}
							v.CLASS.AddRange((fields[0].Split(',')));
						break;
						default:
							break;
					}
				}
			}

			sr.Close();
			return vCardQ;
		}

		/// <summary>
		/// The method used to write a file with a relative file path. The vCardContent structure passed is used to generate the appropriate entries in the file.
		/// </summary>
		/// <param name="vcfPath"></param>
		/// <param name="nc"></param>
		/// <returns></returns>
		public static bool WriteVCF(string vcfPath,vCardContent nc)
		{
			// The file is replaced, not merged: an existing one is deleted before anything is
			// written.
			if (System.IO.File.Exists(vcfPath))
			{
				System.IO.File.Delete(vcfPath);
			}
			char[] charsToTrimEnd={','};

			// Lines are collected in order and written in one pass at the end; each one already
			// ends with CRLF.
			Queue vCardQ=new Queue();
			string sTmp="";
			vCardQ.Enqueue("BEGIN:VCARD\r\n");
			// VERSION is always written as 3.0, whatever nc.VERSION holds.
			vCardQ.Enqueue("VERSION:3.0\r\n");
			// All five name parts are written even when null, since concatenating null adds
			// nothing; a given name alone gives "N:;Ann;;;".
			vCardQ.Enqueue("N:"+nc.N.FamilyName+";"+nc.N.GivenName+";"+nc.N.AdditionalNames+";"+nc.N.HonorificPrefixes+";"+nc.N.HonorificSuffixes+"\r\n");
			if (nc.FN!="" && nc.FN!=null)
			{
				vCardQ.Enqueue("FN:"+nc.FN+"\r\n");
			}
			else
			{
				// Without a formatted name, one is built from the given name, a space and the
				// family name, e.g. "Ann Lee".
				vCardQ.Enqueue("FN:"+nc.N.GivenName+" "+nc.N.FamilyName+"\r\n");
			}

			if (nc.NICKNAME!=null)
			{
				sTmp="NICKNAME:";
				foreach(string tmp in nc.NICKNAME)
				{
					sTmp+=tmp+",";
				}
				// Values are joined with commas and the trailing comma trimmed: {"Bob","Bobby"}
				// gives "NICKNAME:Bob,Bobby".
				vCardQ.Enqueue(sTmp.TrimEnd(charsToTrimEnd)+"\r\n");
			}
			if (nc.ADR!=null)
			{
				foreach(ADR_Definition tmp in nc.ADR)
				{
					sTmp="ADR;";
					// An enum value of 0 means not set, since every defined member starts at 1;
					// TYPE= is added only if some type is set. Example: a work location with
					// parcel delivery gives "ADR;TYPE=work,parcel:".
					if (tmp.LocationType!=0 || tmp.DeliveryTypeGeo!=0 || tmp.DeliveryTypePhysical!=0)
					{
						sTmp+="TYPE=";
					}
					if (tmp.LocationType!=0)
					{
						sTmp+=tmp.LocationType.ToString().ToLower()+",";
					}
					if (tmp.DeliveryTypeGeo!=0)
					{
						sTmp+=tmp.DeliveryTypeGeo.ToString().ToLower()+",";
					}
					if (tmp.DeliveryTypePhysical!=0)
					{
						sTmp+=tmp.DeliveryTypePhysical.ToString().ToLower()+",";
					}
					sTmp=sTmp.TrimEnd(charsToTrimEnd);
					sTmp+=":";
					sTmp+=tmp.POBox+";"+tmp.ExtendedAddress+";"+tmp.StreetAddress+";"+tmp.Locality+";"+tmp.Region+";"+tmp.PostCode+";"+tmp.Country;
					// CRLF inside any part, such as one ReadVCF made from backslash-comma-space,
					// becomes a comma, so the entry stays on one line.
					sTmp=sTmp.Replace("\r\n",",");
					vCardQ.Enqueue(sTmp+"\r\n");
				}
			}
			if (nc.LABEL!=null)
			{
				foreach(LABEL_Definition tmp in nc.LABEL)
				{
					sTmp="LABEL;";
					if (tmp.LocationType!=0 || tmp.DeliveryTypeGeo!=0 || tmp.DeliveryTypePhysical!=0)
					{
						sTmp+="TYPE=";
					}
					if (tmp.LocationType!=0)
					{
						sTmp+=tmp.LocationType.ToString().ToLower()+",";
					}
					if (tmp.DeliveryTypeGeo!=0)
					{
						sTmp+=tmp.DeliveryTypeGeo.ToString().ToLower()+",";
					}
					if (tmp.DeliveryTypePhysical!=0)
					{
						sTmp+=tmp.DeliveryTypePhysical.ToString().ToLower()+",";
					}
					sTmp=sTmp.TrimEnd(charsToTrimEnd);
					sTmp+=":";
					sTmp+=tmp.Address;
					sTmp=sTmp.Replace("\r\n",",");
					vCardQ.Enqueue(sTmp+"\r\n");
				}
			}
			if (nc.TEL!=null)
			{
				foreach(TEL_Definition tmp in nc.TEL)
				{
					sTmp="TEL;";
					// Types are emitted in a fixed order (bbs, cell, fax, isdn, modem, pager, pcs,
					// video, voice, msg, then location), not in the order they were read. IsVoice
					// with a work location gives "TEL;TYPE=voice,work:".
					if (tmp.IsBBS || tmp.IsCell || tmp.IsFax || tmp.IsISDN || tmp.IsModem ||
						tmp.IsPager || tmp.IsPCS || tmp.IsVideo || tmp.IsVoice || tmp.IsVoiceMessageCapable || tmp.LocationType!=0)
					{
						sTmp+="TYPE=";
					}
					if (tmp.IsBBS)
					{
						sTmp+="bbs,";
					}
					if (tmp.IsCell)
					{
						sTmp+="cell,";
					}
					if (tmp.IsFax)
					{
						sTmp+="fax,";
					}
					if (tmp.IsISDN)
					{
						sTmp+="isdn,";
					}
					if (tmp.IsModem)
					{
						sTmp+="modem,";
					}
					if (tmp.IsPager)
					{
						sTmp+="pager,";
					}
					if (tmp.IsPCS)
					{
						sTmp+="pcs,";
					}
					if (tmp.IsVideo)
					{
						sTmp+="video,";
					}
					if (tmp.IsVoice)
					{
						sTmp+="voice,";
					}
					if (tmp.IsVoiceMessageCapable)
					{
						sTmp+="msg,";
					}
					if (tmp.LocationType!=0)
					{
						sTmp+=tmp.LocationType.ToString().ToLower()+",";
					}
					sTmp=sTmp.TrimEnd(charsToTrimEnd);
					sTmp+=":"+tmp.TelephoneNumber;
					vCardQ.Enqueue(sTmp+"\r\n");
				}
			}

			if (nc.EMAIL!=null)
			{
				foreach(EMAIL_Definition tmp in nc.EMAIL)
				{
					sTmp="EMAIL;";
					if (tmp.EmailType!=0)
					{
						sTmp+="TYPE="+tmp.EmailType.ToString().ToLower();
					}
					if (tmp.IsPref)
					{
						// pref is appended to an existing TYPE list or starts a new one: internet
						// with pref gives "EMAIL;TYPE=internet,pref:".
						sTmp+=(tmp.EmailType!=0 ? ",pref" : "TYPE=pref");
					}
					sTmp+=":"+tmp.EmailAddress;
					vCardQ.Enqueue(sTmp+"\r\n");
				}
			}

			if (nc.MAILER!=null)
			{
				vCardQ.Enqueue("MAILER:"+nc.MAILER+"\r\n");
			}
			if (nc.TITLE!=null)
			{
				vCardQ.Enqueue("TITLE:"+nc.TITLE+"\r\n");
			}
			if (nc.ROLE!=null)
			{
				vCardQ.Enqueue("ROLE:"+nc.ROLE+"\r\n");
			}
			if (nc.ORG!=null)
			{
				sTmp="ORG:";
				foreach(string tmp in nc.ORG)
				{
					sTmp+=tmp+";";
				}
				// TrimEnd removes every trailing ';', so empty units at the end are not written.
				sTmp=sTmp.TrimEnd(';');
				vCardQ.Enqueue(sTmp+"\r\n");
			}
			if (nc.CATEGORIES!=null)
			{
				sTmp="CATEGORIES:";
				foreach(string tmp in nc.CATEGORIES)
				{
					sTmp+=tmp+",";
				}
				sTmp=sTmp.TrimEnd(charsToTrimEnd);
				vCardQ.Enqueue(sTmp+"\r\n");
			}
			if (nc.NOTE!=null)
			{
				vCardQ.Enqueue("NOTE:"+nc.NOTE+"\r\n");
			}
			// PRODID is always this fixed value; any PRODID read into nc is not written back.
			vCardQ.Enqueue("PRODID:dalroTix\r\n");
			if (nc.REV==null)
			{
				// A missing REV is filled with the current local time in the current culture's
				// default format, which GetCardRevisionDate parses with the same culture settings.
				vCardQ.Enqueue("REV:"+System.DateTime.Now.ToString()+"\r\n");
			}
			else
			{
				vCardQ.Enqueue("REV:"+nc.REV+"\r\n");
			}
			if (nc.SORT_STRING!=null)
			{
				vCardQ.Enqueue("SORT-STRING:"+nc.SORT_STRING+"\r\n");
			}
			if (nc.UID!=null)
			{
				vCardQ.Enqueue("UID:"+nc.UID+"\r\n");
			}
			if (nc.URL!=null)
			{
				vCardQ.Enqueue("URL:"+nc.URL+"\r\n");
			}
			if (nc.CLASS!=null)
			{
				foreach (string tmp in nc.CLASS)
				{
					// Each CLASS entry is written as its own line, not as one comma list.
					vCardQ.Enqueue("CLASS:"+tmp+"\r\n");
				}
			}
			vCardQ.Enqueue("END:VCARD\r\n");

			// AutoFlush pushes each Write to the file at once, and Close releases it. File
			// exceptions are not caught here, so true is the only value returned.
			System.IO.StreamWriter sw=System.IO.File.CreateText(vcfPath);
			sw.AutoFlush=true;
			foreach(string s in vCardQ)
			{
				sw.Write(s);
			}
			sw.Close();
			return true;
		}

		/// <summary>
		/// Method to generate a unique ID for a vCard
		/// </summary>
		/// <param name="vc"></param>
		/// <returns></returns>
		public static string GenerateUID(ref vCardContent vc)
		{
			// The identifier is this prefix, then the family and given names when they are
			// non-empty, then the clock's tick count. vc is passed by reference but is not
			// changed.
			string theUID = "ipc";

			if(vc.N.FamilyName != null && vc.N.FamilyName != "")  
				theUID += vc.N.FamilyName;
			if(vc.N.GivenName != null && vc.N.GivenName != "")  
				theUID += vc.N.GivenName;

			DateTime dt = DateTime.Now;
			theUID += dt.Ticks.ToString();

			// Each character in this list becomes '_': family "O'Neil" with given "Ann" gives
			// "ipcO_NeilAnn" followed by the ticks.
			theUID = theUID.Replace("?", "_");
			theUID = theUID.Replace("*", "_");
			theUID = theUID.Replace("|", "_");
			theUID = theUID.Replace("<", "_");
			theUID = theUID.Replace(">", "_");
			theUID = theUID.Replace("^", "_");
			theUID = theUID.Replace("+", "_");
			theUID = theUID.Replace("=", "_");
			theUID = theUID.Replace("[", "_");
			theUID = theUID.Replace("]", "_");
			theUID = theUID.Replace(@"\", "_");
			theUID = theUID.Replace("/", "_");
			theUID = theUID.Replace(":", "_");
			theUID = theUID.Replace("'", "_");
			theUID = theUID.Replace("\"", "_");

			return theUID;
		}

		/// <summary>
		/// Checks the REV field in the vcard and returns the date / time. Used for determining if the card has changed since the last download.
		/// </summary>
		/// <param name="vcard"></param>
		/// <returns></returns>
		public static DateTime GetCardRevisionDate(vCardContent vcard)
		{
			// Parsing uses Convert.ToDateTime with the current culture; a REV that does not parse
			// as a date throws FormatException.
			return Convert.ToDateTime(vcard.REV);
		}
		#endregion
	}
}
