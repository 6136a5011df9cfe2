/*
 * Turns the JSON body of a server reply into a result object for the kind of request held in this
 * PB_Request, pulling tokens one at a time from a LitJson JsonReader. One switch on request picks
 * a hand-written parser. Simple replies go to getCommonResponse; the others build profiles,
 * challenges, notifications, leaderboards, scores or Hashtables. Many parsers also change shared
 * state in PlayblazerManager as they read: they find, add, merge or delete challenges, friends and
 * energy gifts, and update the signed-in userProfile. In every case parsed here, an error from
 * getStatusErrorResponse is returned in place of the parsed object, and the request is marked DONE
 * before the result goes back to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public partial class PB_Request 
	{

	// Response ObjectState
	public object ParseRequestResponse(string jsonString)
	{
		// Returns one of three things. It returns null for any request kind the switch does not
		// list, because there is no default case. It returns the result of getParsingErrorResponse
		// when the string is null or IsJson rejects it. Otherwise it returns whatever the matching
		// case left in responseObject. Every token test compares Token.ToString() with a LitJson
		// JsonToken name such as "PropertyName", "ObjectStart", "String" or "Int". The usual step
		// is: see a key, call Read once to land on its value, check the value's token type, then
		// convert it. The log line uses the request and status fields as they are on entry.
		PlayblazerManager.PB_DebugLog ("ParseRequestResponse " + request.ToString () + " " + status.ToString ());
		
		// Each case follows the same rule. A status error is written here first, and parsed data
		// is stored only at the end of the case when this is still null. Data read later therefore
		// does not replace an error that was already stored.
		object responseObject = null;
		// The null test comes first, so IsJson is only called with a real string. Input that fails
		// either test skips the switch and falls to the parse-error branch at the bottom.
		if (jsonString != null && PlayblazerManager.IsJson (jsonString)) {
			// Each case creates its own reader and locals, so no token position or partial object
			// carries over between request kinds.
			switch (request) {

			// Creating a profile needs nothing from the reply body beyond what getCommonResponse
			// pulls out, so no fields are read here.
			case PlayblazerRequest.PB_CREATE_PROFILE:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break;

			// Builds a single PB_Profile from the keys attribs, profile_scores, picture_url,
			// wallet, login_status and active_sessions. The profile is created lazily by whichever
			// of these keys first carries data. A successful reply with none of them therefore
			// returns null rather than an empty profile, unlike the update-profile case below.
			case PlayblazerRequest.PB_GET_PROFILE:
			{
				// The reader is forward-only. Once a token is read it cannot be revisited, which
				// is why every branch below reads a key's value right away or leaves it for the
				// outer loop to pass over.
				JsonReader reader = new JsonReader (jsonString);
				// Set only when getStatusErrorResponse reports an error. The while condition
				// checks it before each Read, so parsing stops at once and no later token can add
				// data.
				bool	bErrorRes = false;
				PB_Profile parsedProfile = null;

				// This outer loop sees every token at every depth that an inner loop has not
				// already read past. A key such as picture_url is therefore matched here whether
				// it sits at the top level or in some unhandled nested object.
				while (!bErrorRes && reader.Read ()) {
					// Value tokens of keys that no branch matches are not PropertyName tokens, so
					// they fall through this test on the next pass. Unknown scalar keys are
					// skipped without any special handling.
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							// getStatusErrorResponse is handed the reader while it sits on the
							// status key. A non-null Hashtable means the reply reported an error:
							// that table becomes the result and the loop ends. A null result
							// leaves parsing to continue with the next token.
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
						} 
						else if (reader.Value.ToString () == "attribs") {
							// Read moves from the key to its value. Only an object value is
							// walked. Any other value type is left alone, and the outer loop steps
							// over it.
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {

								// The profile is created inside each branch that has data, so the
								// keys may arrive in any order and still fill the same object.
								if (parsedProfile == null) {
									parsedProfile = new PB_Profile();
								}

								// This loop ends at the first ObjectEnd it meets. It stays aligned
								// only while every nested object inside attribs is read by its own
								// loop; every value handled here is a scalar.
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;

									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "first_name") {
											reader.Read ();
											// The String test keeps JSON null and non-string
											// values out. A null value gives a Null token, the
											// assignment is skipped, and the field keeps whatever
											// PB_Profile set by default.
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.first_name = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "last_name") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.last_name = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "deviceid") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.deviceId = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "fbid") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.fbId = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "email") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null && parsedProfile.userId == null) {
											}
										} 
										else if (reader.Value.ToString () == "robot") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.robot = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "bodyPartsUnlocked") {
											reader.Read ();
											if (reader.Value != null) {
												// There is no token-type test here, so both 12 and
												// "12" work: the value's text "12" becomes 12. A
												// decimal text such as "12.5" or a word makes
												// Convert.ToInt32 throw FormatException. That
												// exception leaves the method before status is set
												// to DONE.
												parsedProfile.bodyPartsUnlocked = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "robotsUnlocked") {
											reader.Read ();
											if (reader.Value != null) {
												parsedProfile.robotsUnlocked = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "missionsUnlocked") {
											reader.Read ();
											if (reader.Value != null) {
												// missionsUnlocked is kept as text whatever its JSON
												// type, so a number arrives as its digit string and
												// a string arrives unchanged.
												parsedProfile.missionsUnlocked = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "picture_url") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.icon_url = reader.Value.ToString ();
											}
										}
									}

								}

								// parsedProfile was created above, so setMode always runs here,
								// once per attribs object, after the identity fields from attribs
								// are in place.
								if (parsedProfile != null) {
									parsedProfile.setMode ();
								}

							}
						} 
						else if (reader.Value.ToString () == "profile_scores") {
							// profile_scores uses two rules. The four counters accept only Int
							// tokens. xp, hp, rp and level_completion accept any value token and
							// go through Convert.ToSingle on its text.
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (parsedProfile == null) {
									parsedProfile = new PB_Profile();
								}

								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;

									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "level") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												// For example, "level": 7 is an Int token and sets
												// level to 7. "level": 7.0 is read by LitJson as a
												// Double token, so it fails the Int test and level
												// is left unchanged.
												parsedProfile.level = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "played") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												parsedProfile.played = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "wins") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												parsedProfile.wins = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "losses") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												parsedProfile.losses = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "xp") {
											reader.Read ();
											if (reader.Value != null) {
												// Convert.ToSingle(string) parses with the current
												// culture. A reply value such as 1.5 is read through
												// that culture's number format, and text it cannot
												// parse throws FormatException.
												parsedProfile.xp = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "hp") {
											reader.Read ();
											if (reader.Value != null) {
												parsedProfile.hp = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "rp") {
											reader.Read ();
											if (reader.Value != null) {
												parsedProfile.rp = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "level_completion") {
											reader.Read ();
											if (reader.Value != null) {
												parsedProfile.level_completion = System.Convert.ToSingle (reader.Value.ToString ());
											}
										}
									}
								}

							}
						}
						else if (reader.Value.ToString () == "picture_url") {
							// The top-level picture_url only creates the profile when a non-null
							// string is present, so a null picture does not by itself produce a
							// result object.
							reader.Read ();
							if (reader.Token.ToString () == "String" && reader.Value != null) {
								if (parsedProfile == null) {
									parsedProfile = new PB_Profile();
								}
								parsedProfile.icon_url = reader.Value.ToString ();
							}
						}
						
						else if (reader.Value.ToString () == "wallet") {
							// Only the currency key inside wallet is used. Any other wallet key is
							// read past by this loop and ignored.
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;

									if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "currency") {
										reader.Read ();
										if (reader.Value != null) {
											if (parsedProfile == null) {
												parsedProfile = new PB_Profile();
											}
											// For example, "currency": 250 gives the text "250",
											// which is stored as 250f on the profile, creating the
											// profile first if nothing else has yet.
											parsedProfile.currency = System.Convert.ToSingle (reader.Value.ToString ());
										}
									}
								}
							}
						} 
																						
						else if (reader.Value.ToString () == "login_status") {
							// login_status is stored as plain text. No value of it changes parsing
							// here.
							reader.Read ();
							if (reader.Token.ToString () == "String" && reader.Value != null) {
								if (parsedProfile == null) {
									parsedProfile = new PB_Profile();
								}
								parsedProfile.login_status = reader.Value.ToString ();
							}
						} 
						else if (reader.Value.ToString () == "active_sessions") {
							// Each element of active_sessions that is an object becomes one
							// PB_Session. Non-object elements are skipped by the loop below until
							// ArrayEnd.
							reader.Read ();
							if (reader.Token.ToString () == "ArrayStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ArrayEnd")
										break;

									if (reader.Token.ToString () == "ObjectStart") {
										// A fresh session is built for every array element. The
										// check after its ObjectEnd decides whether the session is
										// kept or dropped.
										PB_Session activeSession = new PB_Session ();

										while (reader.Read ()) {
											if (reader.Token.ToString () == "ObjectEnd")
												break;

											if (reader.Token.ToString () == "PropertyName") {
												// The session's own attribs object is skipped by
												// reading up to the first ObjectEnd. This keeps the
												// session loop aligned only while that object has no
												// nested objects of its own.
												if (reader.Value.ToString () == "attribs") {
													reader.Read ();
													if (reader.Token.ToString () == "ObjectStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;
														}
													}
												} 
												else if (reader.Value.ToString () == "has_rounds") {
													reader.Read ();
													if (reader.Value != null) {
														bool bHasRounds = System.Convert.ToBoolean (reader.Value.ToString ());
													}
												} 
												else if (reader.Value.ToString () == "users") {
													// The users array fills two fixed slots in order:
													// the first user object goes to user_1 and the
													// second to user_2.
													reader.Read ();
													if (reader.Token.ToString () == "ArrayStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ArrayEnd")
																break;

															if (reader.Token.ToString () == "ObjectStart") {
																PB_User user = null;
																// The slot is picked by which user field is still
																// null, so user_1 is always filled before user_2
																// within one session.
																if (activeSession.user_1 == null) {
																	activeSession.user_1 = new PB_User ();
																	user = activeSession.user_1;
																} else if (activeSession.user_2 == null) {
																	activeSession.user_2 = new PB_User ();
																	user = activeSession.user_2;
																}

																while (reader.Read ()) {
																	if (reader.Token.ToString () == "ObjectEnd")
																		break;

																	if (reader.Token.ToString () == "PropertyName") {
																		// A user's identity fields come from its nested
																		// attribs object, and email is stored for users
																		// here, unlike the top-level profile attribs.
																		if (reader.Value.ToString () == "attribs") {
																			reader.Read ();
																			if (reader.Token.ToString () == "ObjectStart") {
																				while (reader.Read ()) {
																					if (reader.Token.ToString () == "ObjectEnd")
																						break;

																					if (reader.Token.ToString () == "PropertyName") {
																						if (reader.Value.ToString () == "first_name") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								user.first_name = reader.Value.ToString ();
																							}
																						} else if (reader.Value.ToString () == "last_name") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								user.last_name = reader.Value.ToString ();
																							}
																						} else if (reader.Value.ToString () == "deviceid") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								user.deviceId = reader.Value.ToString ();
																							}
																						} else if (reader.Value.ToString () == "fbid") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								user.fbId = reader.Value.ToString ();
																							}
																						} else if (reader.Value.ToString () == "email") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								user.email = reader.Value.ToString ();
																							}
																						} else if (reader.Value.ToString () == "robot") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								user.robot = reader.Value.ToString ();
																							}
																						} else if (reader.Value.ToString () == "bodyPartsUnlocked") {
																							reader.Read ();
																							if (reader.Value != null) {
																							}
																						} else if (reader.Value.ToString () == "robotsUnlocked") {
																							reader.Read ();
																							if (reader.Value != null) {
																							}
																						} else if (reader.Value.ToString () == "misionsUnlocked") {
																							reader.Read ();
																							if (reader.Value != null) {
																							}
																						}
																					}
																				}

																				// setMode runs after the user's attribs have been
																				// read. The id comparisons further down use userId,
																				// which none of the branches in this case assign
																				// directly.
																				if (user != null) {
																					user.setMode ();
																				}
																			}
																		} 
																		else if (reader.Value.ToString () == "profile_scores") {
																			// The user's counters again need Int tokens, while
																			// the float scores take any numeric text.
																			reader.Read ();
																			if (reader.Token.ToString () == "ObjectStart") {
																				while (reader.Read ()) {
																					if (reader.Token.ToString () == "ObjectEnd")
																						break;

																					if (reader.Token.ToString () == "PropertyName") {
																						if (reader.Value.ToString () == "level") {
																							reader.Read ();
																							if (reader.Token.ToString () == "Int" && reader.Value != null) {
																								user.level = System.Convert.ToInt32 (reader.Value.ToString ());
																							}
																						} else if (reader.Value.ToString () == "played") {
																							reader.Read ();
																							if (reader.Token.ToString () == "Int" && reader.Value != null) {
																								user.played = System.Convert.ToInt32 (reader.Value.ToString ());
																							}
																						} else if (reader.Value.ToString () == "wins") {
																							reader.Read ();
																							if (reader.Token.ToString () == "Int" && reader.Value != null) {
																								user.wins = System.Convert.ToInt32 (reader.Value.ToString ());
																							}
																						} else if (reader.Value.ToString () == "losses") {
																							reader.Read ();
																							if (reader.Token.ToString () == "Int" && reader.Value != null) {
																								user.losses = System.Convert.ToInt32 (reader.Value.ToString ());
																							}
																						} else if (reader.Value.ToString () == "xp") {
																							reader.Read ();
																							if (reader.Value != null) {
																								user.xp = System.Convert.ToSingle (reader.Value.ToString ());
																							}
																						} else if (reader.Value.ToString () == "hp") {
																							reader.Read ();
																							if (reader.Value != null) {
																								user.hp = System.Convert.ToSingle (reader.Value.ToString ());
																							}
																						} else if (reader.Value.ToString () == "rp") {
																							reader.Read ();
																							if (reader.Value != null) {
																								user.rp = System.Convert.ToSingle (reader.Value.ToString ());
																							}
																						} else if (reader.Value.ToString () == "level_completion") {
																							reader.Read ();
																						}
																					}
																				}
																			}
																		} 
																		else if (reader.Value.ToString () == "state") {
																			reader.Read ();
																			if (reader.Token.ToString () == "String" && reader.Value != null) {
																				user.state = reader.Value.ToString ();
																			}
																		} 
																		else if (reader.Value.ToString () == "picture_url") {
																			reader.Read ();
																			if (reader.Token.ToString () == "String" && reader.Value != null) {
																				user.icon_url = reader.Value.ToString ();
																			}
																		}
																	}
																}
															}
														}
													}
												} 
												else if (reader.Value.ToString () == "sess_id") {
													// sess_id is the session's string key. The session
													// is not registered with PlayblazerManager here; it
													// only goes into the profile's list.
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														activeSession.sess_id = reader.Value.ToString ();
													}
												} 
												else if (reader.Value.ToString () == "start_time") {
													// start_time and end_time are kept as the server's
													// text. The numeric start time comes separately from
													// start_time_timestamp.
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														activeSession.start_time = reader.Value.ToString ();
													}
												} 
												else if (reader.Value.ToString () == "end_time") {
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														activeSession.end_time = reader.Value.ToString ();
													}
												} 
												else if (reader.Value.ToString () == "start_time_timestamp") {
													reader.Read ();
													if (reader.Value != null) {
														// start_time_timestamp is read through
														// Convert.ToInt64 on its text, so values beyond the
														// int range still fit. Non-integer text throws
														// FormatException.
														activeSession.timeStamp = System.Convert.ToInt64 (reader.Value.ToString ());
													}
												} 
												else if (reader.Value.ToString () == "end_time_timestamp") {
													reader.Read ();
													if (reader.Value != null) {
													}
												}
												else if (reader.Value.ToString () == "session_scores") {
													// Each session_scores entry holds a score and the
													// identity of the user it belongs to. After each
													// entry, the score is copied into whichever session
													// user the identity matches.
													reader.Read ();
													if (reader.Token.ToString () == "ArrayStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ArrayEnd")
																break;

															if (reader.Token.ToString () == "ObjectStart") {
																// A new PB_SessionScore is made for every object in
																// the array. It is matched and dropped before the
																// next element is read.
																PB_SessionScore sessionScore = new PB_SessionScore ();
																while (reader.Read ()) {
																	if (reader.Token.ToString () == "ObjectEnd")
																		break;

																	if (reader.Token.ToString () == "PropertyName") {
																		// The score key accepts any value token and becomes
																		// a float through Convert.ToSingle.
																		if (reader.Value.ToString () == "score") {
																			reader.Read ();
																			if (reader.Value != null) {
																				sessionScore.score = System.Convert.ToSingle (reader.Value.ToString ());
																			}
																		} 
																		else if (reader.Value.ToString () == "xp") {
																			reader.Read ();
																		} 
																		else if (reader.Value.ToString () == "hp") {
																			reader.Read ();
																		} 
																		else if (reader.Value.ToString () == "rp") {
																			reader.Read ();
																		} 
																		else if (reader.Value.ToString () == "user") {
																			// The scorer's identity sits in a nested user object
																			// with first_name, last_name, deviceid, fbid and
																			// email.
																			reader.Read ();
																			if (reader.Token.ToString () == "ObjectStart") {
																				while (reader.Read ()) {
																					if (reader.Token.ToString () == "ObjectEnd")
																						break;

																					if (reader.Token.ToString () == "PropertyName") {
																						if (reader.Value.ToString () == "first_name") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								sessionScore.first_name = reader.Value.ToString ();
																							}
																						} 
																						else if (reader.Value.ToString () == "last_name") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								sessionScore.last_name = reader.Value.ToString ();
																							}
																						} 
																						else if (reader.Value.ToString () == "deviceid") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								sessionScore.deviceId = reader.Value.ToString ();
																							}
																						} 
																						else if (reader.Value.ToString () == "fbid") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								sessionScore.fbId = reader.Value.ToString ();
																							}
																						} 
																						else if (reader.Value.ToString () == "email") {
																							reader.Read ();
																							if (reader.Token.ToString () == "String" && reader.Value != null) {
																								sessionScore.email = reader.Value.ToString ();
																							}
																						}
																					}
																				}

																				// setMode runs after the scorer's identity is read,
																				// before the match below compares ids.
																				if (sessionScore != null) {
																					sessionScore.setMode ();
																				}
																			}
																		}
																	}
																}

																// Matching only happens when both user slots are
																// filled. In the session object, users must
																// therefore come before session_scores; scores read
																// earlier are discarded.
																if (activeSession != null && activeSession.user_1 != null && activeSession.user_2 != null && sessionScore != null) {
																	// A score matches a user when their userId, fbId or
																	// deviceId are equal. Each test requires both sides
																	// to be non-null, so two missing ids never count as
																	// a match. There is no else, so a score whose ids
																	// match both users is copied into both.
																	if ((activeSession.user_1.userId != null && sessionScore.userId != null && activeSession.user_1.userId == sessionScore.userId)
																		|| (activeSession.user_1.fbId != null && sessionScore.fbId != null && activeSession.user_1.fbId == sessionScore.fbId)
																		|| (activeSession.user_1.deviceId != null && sessionScore.deviceId != null && activeSession.user_1.deviceId == sessionScore.deviceId)) {
																		activeSession.user_1.copyUser (sessionScore);
																	}

																	if ((activeSession.user_2.userId != null && sessionScore.userId != null && activeSession.user_2.userId == sessionScore.userId)
																		|| (activeSession.user_2.fbId != null && sessionScore.fbId != null && activeSession.user_2.fbId == sessionScore.fbId)
																		|| (activeSession.user_2.deviceId != null && sessionScore.deviceId != null && activeSession.user_2.deviceId == sessionScore.deviceId)) {
																		activeSession.user_2.copyUser (sessionScore);
																	}
																}

																sessionScore = null;
															}
														}
													}
												} 
												else if (reader.Value.ToString () == "round_scores") {
													// round_scores keeps at most two entries, in array
													// order, as user_1_roundScore and user_2_roundScore.
													// Unlike session_scores, they are matched to users
													// only after the whole array has been read.
													reader.Read ();
													if (reader.Token.ToString () == "ArrayStart") {
														PB_RoundScore user_1_roundScore = null;
														PB_RoundScore user_2_roundScore = null;

														while (reader.Read ()) {
															if (reader.Token.ToString () == "ArrayEnd")
																break;

															if (reader.Token.ToString () == "ObjectStart") {
																PB_RoundScore roundScore = null;
																// The first object fills user_1_roundScore and the
																// second fills user_2_roundScore. These names give
																// array position only, not which session user each
																// belongs to.
																if (user_1_roundScore == null) {
																	user_1_roundScore = new PB_RoundScore ();
																	roundScore = user_1_roundScore;
																}
																else if (user_2_roundScore == null) {
																	user_2_roundScore = new PB_RoundScore ();
																	roundScore = user_2_roundScore;
																}

																while (reader.Read ()) {
																	if (reader.Token.ToString () == "ObjectEnd")
																		break;

																	if (reader.Token.ToString () == "PropertyName") {
																		// Round details such as robots, rp, level, arena and
																		// buff live two levels down, in extra.custom. Other
																		// keys inside extra are passed over.
																		if (reader.Value.ToString () == "extra") {
																			reader.Read ();
																			if (reader.Token.ToString () == "ObjectStart") {
																				while (reader.Read ()) {
																					if (reader.Token.ToString () == "ObjectEnd")
																						break;

																					// Only the custom key inside extra is walked. The
																					// loop then continues to the ObjectEnd of extra.
																					if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "custom") {
																						reader.Read ();
																						if (reader.Token.ToString () == "ObjectStart") {
																							while (reader.Read ()) {
																								if (reader.Token.ToString () == "ObjectEnd")
																									break;

																								if (reader.Token.ToString () == "PropertyName") {
																									if (reader.Value.ToString () == "oppn_robot") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																											// oppn_robot and user_robot are stored as given for
																											// the round, with no swapping between the two sides.
																											roundScore.oppn_robot = reader.Value.ToString ();
																										}
																									} 
																									else if (reader.Value.ToString () == "user_robot") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																											roundScore.user_robot = reader.Value.ToString ();
																										}
																									}
																									else if (reader.Value.ToString () == "user_rp") {
																										reader.Read ();
																										if (reader.Value != null) {
																											roundScore.user_rp = System.Convert.ToSingle(reader.Value.ToString ());
																										}
																									} 
																									else if (reader.Value.ToString () == "user_level") {
																										reader.Read ();
																										if (reader.Value != null) {
																											roundScore.user_level = System.Convert.ToInt32 (reader.Value.ToString ());
																										}
																									}
																									else if (reader.Value.ToString () == "oppn_rp") {
																										reader.Read ();
																										if (reader.Value != null) {
																											roundScore.oppn_rp = System.Convert.ToSingle(reader.Value.ToString ());
																										}
																									} 
																									else if (reader.Value.ToString () == "oppn_level") {
																										reader.Read ();
																										if (reader.Value != null) {
																											roundScore.oppn_level = System.Convert.ToInt32 (reader.Value.ToString ());
																										}
																									} 
																									else if (reader.Value.ToString () == "arena") {
																										reader.Read ();
																										if (reader.Value != null) {
																											// arena and buff_used have no token check, so
																											// numbers or strings both end up as text.
																											roundScore.arena = reader.Value.ToString ();
																										}
																									}
																									else if (reader.Value.ToString () == "buff_used") {
																										reader.Read ();
																										if (reader.Value != null) {
																											roundScore.buff_used = reader.Value.ToString ();
																										}
																									}
																								}
																							}

																						}
																					}
																				}
																			}
																		} 
																		else if (reader.Value.ToString () == "user") {
																			// The round's owner is identified through
																			// user.attribs. These ids are what the matching
																			// after the array compares.
																			reader.Read ();
																			if (reader.Token.ToString () == "ObjectStart") {
																				while (reader.Read ()) {
																					if (reader.Token.ToString () == "ObjectEnd")
																						break;

																					if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "attribs") {
																						reader.Read ();
																						if (reader.Token.ToString () == "ObjectStart") {
																							while (reader.Read ()) {
																								if (reader.Token.ToString () == "ObjectEnd")
																									break;

																								if (reader.Token.ToString () == "PropertyName") {
																									if (reader.Value.ToString () == "first_name") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																											roundScore.first_name = reader.Value.ToString ();
																										}
																									} 
																									else if (reader.Value.ToString () == "last_name") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																											roundScore.last_name = reader.Value.ToString ();
																										}
																									} 
																									else if (reader.Value.ToString () == "deviceid") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																											roundScore.deviceId = reader.Value.ToString ();
																										}
																									} 
																									else if (reader.Value.ToString () == "fbid") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																											roundScore.fbId = reader.Value.ToString ();
																										}
																									} 
																									else if (reader.Value.ToString () == "email") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																											roundScore.email = reader.Value.ToString ();
																										}
																									} 
																									else if (reader.Value.ToString () == "robot") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																										}
																									} 
																									else if (reader.Value.ToString () == "bodyPartsUnlocked") {
																										reader.Read ();
																										if (reader.Value != null) {
																										}
																									} 
																									else if (reader.Value.ToString () == "robotsUnlocked") {
																										reader.Read ();
																										if (reader.Value != null) {
																										}
																									} 
																									else if (reader.Value.ToString () == "missionsUnlocked") {
																										reader.Read ();
																										if (reader.Value != null) {
																										}
																									}
																								}
																							}

																							// setMode runs once the round owner's attribs are
																							// read, so the later id match sees the mode-derived
																							// fields.
																							if (roundScore != null) {
																								roundScore.setMode ();
																							}
																						}
																					}
																				}
																			}
																		} 
																		else if (reader.Value.ToString () == "xp") {
																			reader.Read ();
																			if (reader.Value != null) {
																				// xp and hp accept any numeric text. score below is
																				// read the same way.
																				roundScore.xp = System.Convert.ToSingle (reader.Value.ToString ());
																			}
																		} 
																		else if (reader.Value.ToString () == "hp") {
																			reader.Read ();
																			if (reader.Value != null) {
																				roundScore.hp = System.Convert.ToSingle (reader.Value.ToString ());
																			}
																		} 
																		else if (reader.Value.ToString () == "rp") {
																			reader.Read ();
																		} 
																		else if (reader.Value.ToString () == "score") {
																			reader.Read ();
																			if (reader.Value != null) {
																				roundScore.score = System.Convert.ToSingle (reader.Value.ToString ());
																			}
																		} 
																		else if (reader.Value.ToString () == "bet") {
																			// Only bet.amount is used. It is parsed as an int,
																			// so a decimal amount text throws FormatException.
																			reader.Read ();
																			if (reader.Token.ToString () == "ObjectStart") {
																				while (reader.Read ()) {
																					if (reader.Token.ToString () == "ObjectEnd")
																						break;

																					if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "amount") {
																						reader.Read ();
																						if (reader.Value != null) {
																							roundScore.bet_amount = System.Convert.ToInt32 (reader.Value.ToString ());
																						}
																					}
																				}

																			}
																		}
																	}
																}
															}
														}

														// After the array, each round score goes to the
														// session user whose userId, fbId or deviceId equals
														// its own. user_1 is tried first and else-if allows
														// only one target. A round score that matches
														// neither user is dropped.
														if (activeSession != null) {

															if (user_1_roundScore != null) {
																if (activeSession.user_1 != null
																	&& ((activeSession.user_1.userId != null && user_1_roundScore.userId != null && activeSession.user_1.userId == user_1_roundScore.userId)
																	|| (activeSession.user_1.fbId != null && user_1_roundScore.fbId != null && activeSession.user_1.fbId == user_1_roundScore.fbId)
																	|| (activeSession.user_1.deviceId != null && user_1_roundScore.deviceId != null && activeSession.user_1.deviceId == user_1_roundScore.deviceId))) {
																	activeSession.user_1.copyUser (user_1_roundScore);
																} 
																else if (activeSession.user_2 != null
																	&& ((activeSession.user_2.userId != null && user_1_roundScore.userId != null && activeSession.user_2.userId == user_1_roundScore.userId)
																	|| (activeSession.user_2.fbId != null && user_1_roundScore.fbId != null && activeSession.user_2.fbId == user_1_roundScore.fbId)
																	|| (activeSession.user_2.deviceId != null && user_1_roundScore.deviceId != null && activeSession.user_2.deviceId == user_1_roundScore.deviceId))) {
																	activeSession.user_2.copyUser (user_1_roundScore);
																}
																
																// Clearing the slot after use means the second block
																// works only on user_2_roundScore.
																user_1_roundScore = null;
															}

															if (user_2_roundScore != null) {
																if (activeSession.user_1 != null
																	&& ((activeSession.user_1.userId != null && user_2_roundScore.userId != null && activeSession.user_1.userId == user_2_roundScore.userId)
																	|| (activeSession.user_1.fbId != null && user_2_roundScore.fbId != null && activeSession.user_1.fbId == user_2_roundScore.fbId)
																	|| (activeSession.user_1.deviceId != null && user_2_roundScore.deviceId != null && activeSession.user_1.deviceId == user_2_roundScore.deviceId))) {
																	activeSession.user_1.copyUser (user_2_roundScore);
																} 
																else if (activeSession.user_2 != null
																	&& ((activeSession.user_2.userId != null && user_2_roundScore.userId != null && activeSession.user_2.userId == user_2_roundScore.userId)
																	|| (activeSession.user_2.fbId != null && user_2_roundScore.fbId != null && activeSession.user_2.fbId == user_2_roundScore.fbId)
																	|| (activeSession.user_2.deviceId != null && user_2_roundScore.deviceId != null && activeSession.user_2.deviceId == user_2_roundScore.deviceId))) {
																	activeSession.user_2.copyUser (user_2_roundScore);
																}

																user_2_roundScore = null;
															}
														}
													}
												}
											}
										}

										// A session is added only when both user slots were
										// filled. A reply holding only active sessions still
										// produces a profile, because the profile is created here
										// when needed.
										if (activeSession != null && activeSession.user_1 != null && activeSession.user_2 != null) {
											if (parsedProfile == null) {
												parsedProfile = new PB_Profile();
											}
											if (parsedProfile.active_sessions == null) {
												// The list is created on first use, so a profile
												// with no valid sessions keeps active_sessions as
												// whatever PB_Profile sets by default.
												parsedProfile.active_sessions = new List<PB_Session> ();
											}
											parsedProfile.active_sessions.Add (activeSession);
										} else {
											// not addding session since error occored.
											activeSession = null;
										}
									}
								}
							}
						}
					}
				}

				// Reached after the loop ends. On error this keeps the error table; otherwise it
				// hands back the profile, which is null if no data key was found.
				if (responseObject == null) {
					responseObject = parsedProfile;
				}
			}
			break;

			// Builds a list with one PB_Profile per object in the profiles array. An object that
			// carries none of the handled keys is left out.
			case PlayblazerRequest.PB_LIST_PROFILES:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				List<PB_Profile> myProfiles = new List<PB_Profile> ();

				// As in the other cases, the error flag is checked before each Read, so a failed
				// status stops the profile list from growing any further.
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
						} 

						else if (reader.Value.ToString () == "profiles") {
							reader.Read ();
							if (reader.Token.ToString () == "ArrayStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ArrayEnd")
										break;

									if (reader.Token.ToString () == "ObjectStart") {
										// Each array element starts with no profile. The first
										// handled key creates it, and after ObjectEnd only created
										// profiles are added.
										PB_Profile	myProfile = null;

										while (reader.Read ()) {
											if (reader.Token.ToString () == "ObjectEnd")
												break;

											if (reader.Token.ToString () == "PropertyName") {
												// The profile is created before attribs' value is
												// read, so even an empty attribs object yields a
												// profile.
												if (reader.Value.ToString () == "attribs") {
													if (myProfile == null) {
														myProfile = new PB_Profile();
													}
													reader.Read ();
													if (reader.Token.ToString () == "ObjectStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;

															if (reader.Token.ToString () == "PropertyName") {
																if (reader.Value.ToString () == "first_name") {
																	reader.Read ();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		myProfile.first_name = reader.Value.ToString ();
																	}
																} 
																else if (reader.Value.ToString () == "last_name") {
																	reader.Read ();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		myProfile.last_name = reader.Value.ToString ();
																	}
																} 
																else if (reader.Value.ToString () == "deviceid") {
																	reader.Read ();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		myProfile.deviceId = reader.Value.ToString ();
																	}
																} 
																else if (reader.Value.ToString () == "fbid") {
																	reader.Read ();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		myProfile.fbId = reader.Value.ToString ();
																	}
																} 
																else if (reader.Value.ToString () == "email") {
																	reader.Read ();
																	// The email key's value is read here so that it is
																	// passed over. The profile stays as the other keys
																	// left it.
																	if (reader.Token.ToString () == "String" && reader.Value != null && myProfile.userId == null) {
																	}
																} 
																else if (reader.Value.ToString () == "robot") {
																	reader.Read ();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		myProfile.robot = reader.Value.ToString ();
																	}
																} 
																else if (reader.Value.ToString () == "bodyPartsUnlocked") {
																	reader.Read ();
																	if (reader.Value != null) {
																		myProfile.bodyPartsUnlocked = System.Convert.ToInt32 (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "robotsUnlocked") {
																	reader.Read ();
																	if (reader.Value != null) {
																		myProfile.robotsUnlocked = System.Convert.ToInt32 (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "missionsUnlocked") {
																	reader.Read ();
																	if (reader.Value != null) {
																		// missionsUnlocked is again kept as text, the same
																		// as in the single-profile reply.
																		myProfile.missionsUnlocked = reader.Value.ToString ();
																	}
																}
																else if (reader.Value.ToString () == "picture_url") {
																	reader.Read ();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		// The profile already exists by this point, since
																		// attribs created it. The null test therefore only
																		// guards the assignment itself.
																		if (myProfile == null) {
																			myProfile = new PB_Profile();
																		}
																		myProfile.icon_url = reader.Value.ToString ();
																	}
																}
																else if (reader.Value.ToString () == "timer_id") {
																	reader.Read ();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		myProfile.timer_id = reader.Value.ToString ();
																	}
																}
															}
														}

														// setMode runs after attribs, before profile_scores
														// or wallet may add more fields to the same profile.
														if (myProfile != null) {
															myProfile.setMode ();
														}
													}
												} 
												else if (reader.Value.ToString () == "profile_scores") {
													// profile_scores creates the profile before reading,
													// so an entry holding only scores is still listed.
													if  (myProfile == null) {
														myProfile = new PB_Profile ();
													}
													reader.Read ();
													if (reader.Token.ToString () == "ObjectStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;

															if (reader.Token.ToString () == "PropertyName") {
																if (reader.Value.ToString () == "level") {
																	reader.Read ();
																	if (reader.Token.ToString () == "Int" && reader.Value != null) {
																		myProfile.level = System.Convert.ToInt32 (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "played") {
																	reader.Read ();
																	if (reader.Token.ToString () == "Int" && reader.Value != null) {
																		myProfile.played = System.Convert.ToInt32 (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "wins") {
																	reader.Read ();
																	if (reader.Token.ToString () == "Int" && reader.Value != null) {
																		myProfile.wins = System.Convert.ToInt32 (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "losses") {
																	reader.Read ();
																	if (reader.Token.ToString () == "Int" && reader.Value != null) {
																		myProfile.losses = System.Convert.ToInt32 (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "xp") {
																	reader.Read ();
																	if (reader.Value != null) {
																		myProfile.xp = System.Convert.ToSingle (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "hp") {
																	reader.Read ();
																	if (reader.Value != null) {
																		myProfile.hp = System.Convert.ToSingle (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "rp") {
																	reader.Read ();
																	if (reader.Value != null) {
																		myProfile.rp = System.Convert.ToSingle (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "level_completion") {
																	reader.Read ();
																	if (reader.Value != null) {
																		myProfile.level_completion = System.Convert.ToSingle (reader.Value.ToString ());
																	}
																}
															}
														}
													}
												}
												else if (reader.Value.ToString () == "wallet") {
													reader.Read ();
													if (reader.Token.ToString () == "ObjectStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;

															// The currency key makes a profile even if attribs
															// was absent, just as in the single-profile case.
															if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "currency") {
																reader.Read ();
																if (reader.Value != null) {
																	if (myProfile == null) {
																		myProfile = new PB_Profile();
																	}
																	myProfile.currency = System.Convert.ToSingle (reader.Value.ToString ());
																}
															}
														}
													}
												} 
												else if (reader.Value.ToString () == "picture_url") {
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														if (myProfile == null) {
															myProfile = new PB_Profile();
														}
														myProfile.icon_url = reader.Value.ToString ();
													}
												} 
												else if (reader.Value.ToString () == "login_status") {
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														if (myProfile == null) {
															myProfile = new PB_Profile();
														}
														myProfile.login_status = reader.Value.ToString ();
													}
												}
											}
										}

										// An element with no handled keys leaves myProfile null
										// and is skipped, so the list can be shorter than the
										// array.
										if (myProfile != null) {
											myProfiles.Add (myProfile);
										}
									}
								}
							}
						}
					}
				}

				// no error occored
				if (responseObject == null) {
					// A successful reply without a profiles array returns an empty list rather
					// than null, because the list is created before parsing.
					responseObject = myProfiles;
				}
			}
			break;
			
			// Setting the Facebook token needs only the common ok/error reduction of the reply.
			case PlayblazerRequest.PB_SET_FB_TOKEN:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break; 
			
			// Unlike the get-profile case, a successful status alone creates the profile. A
			// successful update with no attribs in the reply therefore returns an empty PB_Profile
			// rather than null. Only identity and unlock fields are read from attribs here.
			case PlayblazerRequest.PB_UPDATE_PROFILE:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				PB_Profile parsedProfile = null;

				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else {
								// This is what makes an ok status without any attribs object still
								// return a non-null profile.
								if (parsedProfile == null) {
									parsedProfile = new PB_Profile();
								}
							}
						} 
						else if (reader.Value.ToString () == "attribs") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								
								if (parsedProfile == null) {
									parsedProfile = new PB_Profile();
								}
								
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "first_name") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.first_name = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "last_name") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.last_name = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "deviceid") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.deviceId = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "fbid") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.fbId = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "email") {
											reader.Read ();
											// The email value is read here so that it is passed
											// over, as in the other attribs readers. The profile
											// keeps its other fields.
											if (reader.Token.ToString () == "String" && reader.Value != null && parsedProfile.userId == null) {
											}
										} 
										else if (reader.Value.ToString () == "robot") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedProfile.robot = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "bodyPartsUnlocked") {
											reader.Read ();
											if (reader.Value != null) {
												parsedProfile.bodyPartsUnlocked = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "robotsUnlocked") {
											reader.Read ();
											if (reader.Value != null) {
												parsedProfile.robotsUnlocked = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "missionsUnlocked") {
											reader.Read ();
											if (reader.Value != null) {
												parsedProfile.missionsUnlocked = reader.Value.ToString ();
											}
										}
									}
								}
								
								// setMode runs after attribs, the same as in the get-profile case.
								if (parsedProfile != null) {
									parsedProfile.setMode ();
								}
							}
						} 
					}
				}
				
				if (responseObject == null) {
					responseObject = parsedProfile;
				}
			}
			break;
			
			// Login needs no fields from the reply, so the shared helper's result is returned as
			// it is.
			case PlayblazerRequest.PB_SET_USER_LOGIN:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break;
			
			// Logout needs no fields from the reply, so the shared helper's result is returned as
			// it is.
			case PlayblazerRequest.PB_SET_USER_LOGOUT:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break;
			
			// Fills one PB_Notifications with indexes into PlayblazerManager's challenge, energy
			// gift and weekly result lists, taken from three message kinds: new_challenge,
			// challenge_reply and event. Challenges and gifts are found, merged or added as the
			// messages are read. The result is stored only inside the notifications branch, so a
			// reply without that key returns null.
			case PlayblazerRequest.PB_GET_NOTIFICATIONS:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;

				// Created before parsing, so indexes can be added to it from any message kind in
				// the order the messages arrive.
				PB_Notifications newNotification = new PB_Notifications();

				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
						}
						else if (reader.Value.ToString () == "notifications") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								// This loop also checks bErrorRes, so a count of zero or less ends
								// it and the outer loop at the same time.
								while (!bErrorRes && reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;

									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "count") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null && reader.Value != null) {
												int nCount = System.Convert.ToInt32 (reader.Value.ToString ());

												// For example, count 0 sets the type to NONE, sets
												// the flag and breaks. responseObject is still null,
												// so the assignment at the end of this branch stores
												// newNotification. The caller gets an empty NONE
												// notification rather than an error table.
												if (nCount <= 0) {
													bErrorRes = true;
													PlayblazerManager.PB_DebugLog ("PB_Notifications count := " + nCount);
													newNotification.setType (PB_Notifications.PB_NotificationsType.NONE);
													break;
												}
											}
										}
										else if (reader.Value.ToString () == "msgs") {
											// Each msgs element is one message object. Its kind is
											// taken from its msg or event key.
											reader.Read ();
											if (reader.Token.ToString () == "ArrayStart") {
												while (reader.Read ()) {
													if (reader.Token.ToString () == "ArrayEnd")
														break;

													if (reader.Token.ToString () == "ObjectStart") {

														// Both holders start as null for each message. Only
														// the one matching the message kind is created.
														PB_Challenge newChallenge = null;
														PB_ChallengeResult newChallengeResult = null;

														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;
															if (reader.Token.ToString () == "PropertyName") {
																if (reader.Value.ToString () == "msg") {
																	reader.Read ();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		// The message kind is the string value of msg, so
																		// msg must appear before the message's custom data
																		// for the data to be read.
																		if (reader.Value.ToString () == "new_challenge") {
																			if (newChallenge == null) {
																				newChallenge = new PB_Challenge();
																			}
																			// The code requires custom to be the very next key
																			// after msg. Otherwise newChallenge stays empty, its
																			// sessId stays null, and it is discarded by the
																			// checks below.
																			reader.Read ();
																			if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "custom") {
																				reader.Read ();
																				if (reader.Token.ToString () == "ObjectStart") {
																					while (reader.Read ()) {
																						if (reader.Token.ToString () == "ObjectEnd")
																							break;

																						// Type and name are taken before the value is read.
																						// Every branch below therefore starts on the value
																						// token, unlike other cases that call Read inside
																						// each branch.
																						string propType = reader.Token.ToString();
																						string propName = reader.Value.ToString(); 
																						if (propType == "PropertyName" && propName != null && propName != string.Empty) {
																							// The value is read for every key, known or not, so
																							// unknown scalar keys in custom are consumed right
																							// here.
																							reader.Read ();
																							// states holds two strings: you is stored as
																							// yourState and oppn as oppnState.
																							if (propName == "states") {
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;
																										if (reader.Token.ToString () == "PropertyName") {
																											if (reader.Value.ToString () == "you") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallenge.yourState = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "oppn") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallenge.oppnState = reader.Value.ToString ();
																												}
																											} 
																										}
																									}
																								}
																							}
																							else if (propName == "sess_scores") {
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;
																										if (reader.Token.ToString () == "PropertyName") {
																											if (reader.Value.ToString () == "you") {
																												reader.Read ();
																												if (reader.Value != null) {
																													newChallenge.yourSessScore = System.Convert.ToInt32 (reader.Value.ToString ());
																												}
																											} 
																											else if (reader.Value.ToString () == "oppn") {
																												reader.Read ();
																												if (reader.Value != null) {
																													newChallenge.oppnSessScore = System.Convert.ToInt32 (reader.Value.ToString ());
																												}
																											} 
																										}
																									}
																								}
																							}
																							else if (propName == "from") {
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;
																										if (reader.Token.ToString () == "PropertyName") {
																											if (reader.Value.ToString () == "mode") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallenge.mode = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "id") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallenge.userId = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "first_name") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallenge.first_name = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "last_name") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallenge.last_name = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "picture_url") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallenge.icon_url = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "profile_scores") {
																												reader.Read ();
																												if (reader.Token.ToString() == "ObjectStart") {
																													while (reader.Read ()) {
																														if (reader.Token.ToString () == "ObjectEnd")
																															break;
																														if (reader.Token.ToString () == "PropertyName") {
																															if (reader.Value.ToString () == "rp") {
																																reader.Read ();
																															}
																															else if (reader.Value.ToString () == "xp") {
																																reader.Read ();
																															}
																															else if (reader.Value.ToString () == "hp") {
																																reader.Read ();
																															}
																															else if (reader.Value.ToString () == "level") {
																																reader.Read ();
																																if (reader.Value != null) {
																																	newChallenge.level_count = System.Convert.ToInt32 (reader.Value.ToString ());
																																}
																															} 
																															else if (reader.Value.ToString () == "wins") {
																																reader.Read ();
																															} 
																															else if (reader.Value.ToString () == "losses") {
																																reader.Read ();
																															} 
																															else if (reader.Value.ToString () == "played") {
																																reader.Read ();
																															}
																															else if (reader.Value.ToString () == "level_completion") {
																																reader.Read ();
																															}
																														}
																													}
																												}
																											}
																										}
																									}
																								}
																							}
																							else if (propName == "wallet") {
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;
																										if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "currency") {
																											reader.Read ();
																											if (reader.Value != null) {
																											}
																										}
																									}
																								}
																							}
																							else if (propName == "bet") {
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;

																										if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "amount") {
																											reader.Read ();
																											if (reader.Value != null) {
																												newChallenge.bet_amount = System.Convert.ToInt32(reader.Value.ToString ());
																											}
																										}
																									}

																								}
																							}
																							else if (propName == "time_str") {
																								if (reader.Token.ToString () == "String") {
																									if (reader.Value != null) {
																										newChallenge.start_time = reader.Value.ToString ();
																									}
																								}
																							}
																							else if (propName == "timestamp") {
																								if (reader.Value != null) {
																									newChallenge.timeStamp = System.Convert.ToInt64 (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "sessid") {
																								if (reader.Token.ToString () == "String") {
																									if (reader.Value != null) {
																										newChallenge.sessId = reader.Value.ToString ();
																									}
																								}
																							}
																							else if (propName == "score") {
																								if (reader.Value != null) {
																									newChallenge.oppnScore = System.Convert.ToSingle (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "user_robot") {
																								if (reader.Token.ToString () == "String") {
																									if (reader.Value != null) {
																										newChallenge.robot = reader.Value.ToString ();
																									}
																								}
																							}
																							else if (propName == "oppn_robot") {
																								if (reader.Token.ToString () == "String") {
																									if (reader.Value != null) {
																										newChallenge.yourRobot = reader.Value.ToString ();
																									}
																								}
																							}
																							else if (propName == "user_rp") {
																								if (reader.Value != null) {
																									newChallenge.oppn_rp = System.Convert.ToSingle (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "user_level") {
																								if (reader.Value != null) {
																									newChallenge.oppn_level = System.Convert.ToInt32 (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "oppn_rp") {
																								if (reader.Value != null) {
																									newChallenge.user_rp = System.Convert.ToSingle (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "oppn_level") {
																								if (reader.Value != null) {
																									newChallenge.user_level = System.Convert.ToInt32 (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "arena") {
																								// arena and buff_used take any value's text, with no
																								// token check.
																								if (reader.Value != null) {
																									newChallenge.arena = reader.Value.ToString ();
																								}
																							}
																							else if (propName == "buff_used") {
																								if (reader.Value != null) {
																									newChallenge.buff_used = reader.Value.ToString ();
																								}
																							}

																						}
																					}
																				}
																			}

																			if (newChallenge != null) {
																				// Mode decides which id field userId fills. For
																				// example, mode "FB_User" lowercases to contain
																				// "fb", so mode becomes "fb" and fbId is set to
																				// userId. A mode with "guest" fills deviceId
																				// instead. "fb" is tested first.
																				if (newChallenge.mode != null && newChallenge.userId != null) {
																					string modeStr = newChallenge.mode.ToLower ();
																					if (modeStr.Contains ("fb")) {
																						newChallenge.mode = "fb";
																						newChallenge.fbId = newChallenge.userId;
																					} 
																					else if (modeStr.Contains ("guest")) {
																						newChallenge.mode = "guest";
																						newChallenge.deviceId	= newChallenge.userId;
																					}
																				}

																				// With no current league every challenge is
																				// accepted. With a league set, a challenge whose
																				// timestamp belongsToLeague rejects is dropped.
																				bool bChallengeOutOfCurrentTimer = false;
																				
																				if (PlayblazerManager.currentLeague != null) {
																					bChallengeOutOfCurrentTimer = !PlayblazerManager.currentLeague.belongsToLeague (newChallenge.timeStamp);
																				}
																				

																				// A challenge without a session id, or one outside
																				// the current league, is not stored and adds nothing
																				// to the notification.
																				if (newChallenge.sessId != null && !bChallengeOutOfCurrentTimer) {
																					int challengeIndex = -1;
																					// The session id is the lookup key. A known
																					// challenge takes the new fields through
																					// copyChallenge and keeps its index, and the parsed
																					// copy is released.
																					PB_Challenge challenge = PlayblazerManager.FindChallenge (newChallenge.sessId);

																					if (challenge == null) {
																						challengeIndex = PlayblazerManager.AddChallenge (newChallenge);
																						challenge = newChallenge;
																					} else {
																						challenge.copyChallenge (newChallenge);
																						challengeIndex = challenge.index;
																						newChallenge = null;
																					}

																					// AssignSeqCode runs on whichever object is kept,
																					// the new one or the existing one.
																					PlayblazerManager.AssignSeqCode(challenge);

																					// An index of -1 from AddChallenge is not reported
																					// to the notification.
																					if (challengeIndex != -1) {
																						newNotification.addIndex (PB_Notifications.PB_NotificationsType.CHALLENGE, challengeIndex);
																					}
																				}
																			}
																		} 
																		else if (reader.Value.ToString () == "challenge_reply") {
																			if (newChallengeResult == null) {
																				newChallengeResult = new PB_ChallengeResult();
																			}
																			reader.Read ();
																			if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "custom") {
																				reader.Read ();
																				if (reader.Token.ToString () == "ObjectStart") {
																					while (reader.Read ()) {
																						if (reader.Token.ToString () == "ObjectEnd")
																							break;

																						string propType = reader.Token.ToString();
																						string propName = reader.Value.ToString(); 
																						if (propType == "PropertyName" && propName != null && propName != string.Empty) {
																							reader.Read ();
																							// As with new_challenge, the value was already read
																							// above, so each branch starts on the value token.
																							if (propName == "sess_scores") {
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;
																										if (reader.Token.ToString () == "PropertyName") {
																											if (reader.Value.ToString () == "you") {
																												reader.Read ();
																												if (reader.Value != null) {
																													newChallengeResult.yourSessScore = System.Convert.ToInt32 (reader.Value.ToString ());
																												}
																											} 
																											else if (reader.Value.ToString () == "oppn") {
																												reader.Read ();
																												if (reader.Value != null) {
																													newChallengeResult.oppnSessScore = System.Convert.ToInt32 (reader.Value.ToString ());
																												}
																											} 
																										}
																									}
																								}
																							}
																							else if (propName == "states") {
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;
																										if (reader.Token.ToString () == "PropertyName") {
																											if (reader.Value.ToString () == "you") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallengeResult.yourState = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "oppn") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallengeResult.oppnState = reader.Value.ToString ();
																												}
																											} 
																										}
																									}
																								}
																							}
																							else if (propName == "score") {
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;
																										if (reader.Token.ToString () == "PropertyName") {
																											if (reader.Value.ToString () == "you") {
																												reader.Read ();
																												if (reader.Value != null) {
																													newChallengeResult.yourScore = System.Convert.ToSingle (reader.Value.ToString ());
																												}
																											} 
																											else if (reader.Value.ToString () == "oppn") {
																												reader.Read ();
																												if (reader.Value != null) {
																													newChallengeResult.oppnScore = System.Convert.ToSingle (reader.Value.ToString ());
																												}
																											} 
																										}
																									}
																								}
																							}
																							else if (propName == "from") {
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;
																										if (reader.Token.ToString () == "PropertyName") {
																											// Only mode and id from the reply's sender are
																											// stored. Names, picture and scores are read only to
																											// step past them.
																											if (reader.Value.ToString () == "mode") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallengeResult.mode = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "id") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													newChallengeResult.userId = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "first_name") {
																												reader.Read ();
																											} 
																											else if (reader.Value.ToString () == "last_name") {
																												reader.Read ();
																											} 
																											else if (reader.Value.ToString () == "picture_url") {
																												reader.Read ();
																											} 
																											else if (reader.Value.ToString () == "profile_scores") {
																												reader.Read ();
																												if (reader.Token.ToString() == "ObjectStart") {
																													while (reader.Read ()) {
																														if (reader.Token.ToString () == "ObjectEnd")
																															break;
																														if (reader.Token.ToString () == "PropertyName") {
																															if (reader.Value.ToString () == "rp") {
																																reader.Read ();
																															}
																															else if (reader.Value.ToString () == "xp") {
																																reader.Read ();
																															}
																															else if (reader.Value.ToString () == "hp") {
																																reader.Read ();
																															}
																															else if (reader.Value.ToString () == "level") {
																																reader.Read ();
																															} 
																															else if (reader.Value.ToString () == "wins") {
																																reader.Read ();
																															} 
																															else if (reader.Value.ToString () == "losses") {
																																reader.Read ();
																															} 
																															else if (reader.Value.ToString () == "played") {
																																reader.Read ();
																															}
																															else if (reader.Value.ToString () == "level_completion") {
																																reader.Read ();
																															}
																														}
																													}
																												}
																											}
																										}
																									}
																								}
																							}
																							else if (propName == "wallet") {
																								// The wallet in a reply updates the signed-in user's
																								// currency directly, and only when a userProfile
																								// exists.
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;
																										if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "currency") {
																											reader.Read ();
																											if (reader.Value != null && PlayblazerManager.userProfile != null) {
																												PlayblazerManager.userProfile.currency = System.Convert.ToSingle(reader.Value.ToString ());
																											}
																										}
																									}
																								}
																							}
																							else if (propName == "bet") {
																								// The reply's bet holds amount and total_bet_amount
																								// as ints and earnings as a float.
																								if (reader.Token.ToString() == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;

																										if (reader.Token.ToString () == "PropertyName") {
																											if (reader.Value.ToString () == "amount") {
																												reader.Read ();
																												if (reader.Value != null) {
																													newChallengeResult.bet_amount = System.Convert.ToInt32(reader.Value.ToString ());
																												}
																											}
																											else if (reader.Value.ToString () == "total_bet_amount") {
																												reader.Read ();
																												if (reader.Value != null) {
																													newChallengeResult.total_bet_amount = System.Convert.ToInt32(reader.Value.ToString ());
																												}
																											}
																											else if (reader.Value.ToString () == "earnings") {
																												reader.Read ();
																												if (reader.Value != null) {
																													newChallengeResult.earnings = System.Convert.ToSingle(reader.Value.ToString ());
																												}
																											}
																										}
																									}

																								}
																							}
																							else if (propName == "time_str") {
																								if (reader.Token.ToString () == "String") {
																									if (reader.Value != null) {
																										newChallengeResult.timeStr = reader.Value.ToString ();
																									}
																								}
																							}
																							else if (propName == "timestamp") {
																								// The reply's timestamp goes through Convert.ToInt64
																								// the same way, and the league check after the
																								// message uses it.
																								if (reader.Value != null) {
																									newChallengeResult.timeStamp = System.Convert.ToInt64 (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "sessid") {
																								if (reader.Token.ToString () == "String") {
																									if (reader.Value != null) {
																										newChallengeResult.sessId = reader.Value.ToString ();
																									}
																								}
																							}
																							else if (propName == "result") {
																								// result is kept as the server's string, with no
																								// mapping to any other value.
																								if (reader.Token.ToString () == "String") {
																									if (reader.Value != null) {
																										newChallengeResult.result = reader.Value.ToString ();
																									}
																								}
																							}
																							else if (propName == "user_robot") {
																								if (reader.Value != null) {
																									newChallengeResult.oppn_robot = reader.Value.ToString ();
																								}
																							}
																							else if (propName == "oppn_robot") {
																								if (reader.Value != null) {
																									newChallengeResult.user_robot = reader.Value.ToString ();
																								}
																							}
																							else if (propName == "user_rp") {
																								if (reader.Value != null) {
																									newChallengeResult.oppn_rp = System.Convert.ToSingle (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "user_level") {
																								if (reader.Value != null) {
																									newChallengeResult.oppn_level = System.Convert.ToInt32 (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "oppn_rp") {
																								if (reader.Value != null) {
																									newChallengeResult.user_rp = System.Convert.ToSingle (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "oppn_level") {
																								if (reader.Value != null) {
																									newChallengeResult.user_level = System.Convert.ToInt32 (reader.Value.ToString ());
																								}
																							}
																							else if (propName == "arena") {
																								if (reader.Value != null) {
																									newChallengeResult.arena = reader.Value.ToString ();
																								}
																							}
																							else if (propName == "buff_used") {
																								if (reader.Value != null) {
																									newChallengeResult.buff_used = reader.Value.ToString ();
																								}
																							}
																						}
																					}
																				}
																			}

																			// newChallengeResult always exists here because it
																			// was created at the start of this branch. The same
																			// league filter as for new challenges applies.
																			if (newChallengeResult != null) {
																				bool bChallengeOutOfCurrentTimer = false;
																				
																				if (PlayblazerManager.currentLeague != null) {
																					bChallengeOutOfCurrentTimer = !PlayblazerManager.currentLeague.belongsToLeague (newChallengeResult.timeStamp);
																				}
																				
																				
																				if (newChallengeResult.sessId != null && !bChallengeOutOfCurrentTimer) {
																					// Results that come through notifications are marked
																					// PREV_RESULT. The send-reply case below marks its
																					// own results NEW_RESULT.
																					newChallengeResult.state = PB_ChallengeResult.ResultState.PREV_RESULT;
																					
																					int challengeIndex = -1;
																					PB_Challenge challenge = PlayblazerManager.FindChallenge (newChallengeResult.sessId);

																					// For an unknown session, a blank challenge is
																					// created to hold the result and is then registered.
																					// A known challenge just receives the result through
																					// addResult.
																					if (challenge == null) {
																						challenge = new PB_Challenge ();
																						challenge.addResult (newChallengeResult);
																						challengeIndex = PlayblazerManager.AddChallenge (challenge);
																					} else {
																						challenge.addResult (newChallengeResult);
																						challengeIndex = challenge.index;
																					}
																					
																					PlayblazerManager.AssignSeqCode(challenge);
																					
																					if (challengeIndex != -1) {
																						newNotification.addIndex (PB_Notifications.PB_NotificationsType.CHALLENGE, challengeIndex);
																					}
																				}
																			}
																		}
                                                                        else if (reader.Value.ToString() == "level_changed")
                                                                        {
                                                                        }
																	}
																} 
																else if (reader.Value.ToString () == "event") {
																	// An event message has a type key that sets one
																	// flag, and an event key whose contents are read
																	// according to that flag.
																	PlayblazerManager.PB_IMP_DebugLog("****** event *******");
																	reader.Read ();
																	if (reader.Token.ToString () == "ObjectStart") {
																		// Only one flag is set per type string. The event
																		// branch tests them in the order timer,
																		// session_closed, league_completed, energy_gifted,
																		// level_changed.
																		bool	bTimerExpired = false;
																		bool	bSessionClosed = false;
																		bool	bLeagueCompleted = false;
																		bool	bEnergyGiftReceived = false;
																		bool	bLevelChanged = false;
																		PB_EnergyGift	newEnergyGift = null;
																		PB_LevelChanged newLevelChanged = null;

																		while (reader.Read ()) {
																			if (reader.Token.ToString () == "ObjectEnd")
																				break;
																			if (reader.Token.ToString () == "PropertyName") {
																				// type must come before event in the message,
																				// because the flags it sets are what steer the event
																				// branch.
																				if (reader.Value.ToString () == "type") {
																					reader.Read ();
																					if (reader.Token.ToString () == "String" && reader.Value != null) {
																						PlayblazerManager.PB_IMP_DebugLog("****** type := " + reader.Value.ToString());
																						if (reader.Value.ToString () == "timer") {
																							bTimerExpired = true;
																						} 
																						else if (reader.Value.ToString () == "session_closed") {
																							bSessionClosed = true;
																						}
																						else if (reader.Value.ToString () == "league_completed") {
																							bLeagueCompleted = true;
																						}
																						else if (reader.Value.ToString () == "energy_gifted") {
																							// The gift holder is created as soon as the type is
																							// known. If it is later cleared after a merge, the
																							// event branch makes a new one.
																							bEnergyGiftReceived = true;
																							newEnergyGift	= new PB_EnergyGift();
																						}
                                                                                        else if (reader.Value.ToString() == "level_changed")
                                                                                        {
                                                                                            // Level change data is collected into
                                                                                            // newLevelChanged and only handed to the
                                                                                            // notification once the whole event object has been
                                                                                            // read.
                                                                                            bLevelChanged = true;
                                                                                            newLevelChanged = new PB_LevelChanged();
                                                                                        }

					                                                                } 
																				} 
																				else if (reader.Value.ToString () == "event") {
																					// The event payload is walked key by key, and each
																					// key is handled by the first true flag below.
																					reader.Read ();
																					if (reader.Token.ToString () == "ObjectStart") {
																						while (reader.Read ()) {
																							if (reader.Token.ToString () == "ObjectEnd")
																								break;

																							if (reader.Token.ToString () == "PropertyName") {
																								if (bTimerExpired) {
																									if (reader.Value.ToString () == "timer_id") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																										}
																									}
																									else if (reader.Value.ToString () == "status") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																										}
																									}
																									else if (reader.Value.ToString () == "timer_type") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																										}
																									}
																									else if (reader.Value.ToString () == "at_time") {
																										reader.Read ();
																										if (reader.Value != null) {
																										}
																									}
																								}
																								else if (bSessionClosed) {
																									// The payload's sessid picks a known challenge,
																									// marks it deleted and reports its index. An unknown
																									// session id changes nothing.
																									if (reader.Value.ToString () == "sessid") {
																										reader.Read ();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																											string sessId = reader.Value.ToString ();
																											PlayblazerManager.PB_IMP_DebugLog("sessId := " + sessId);
																											PB_Challenge challenge = PlayblazerManager.FindChallenge (sessId);
																											if (challenge != null) {
																												challenge.setDeleted ();
																												newNotification.addIndex (PB_Notifications.PB_NotificationsType.CHALLENGE, challenge.index);
																												PlayblazerManager.PB_IMP_DebugLog("challenge.setDeleted()  " + challenge.index);
																											}
																										}
																									}
																									else if (reader.Value.ToString () == "by_user") {
																										reader.Read ();
																										if (reader.Token.ToString () == "ObjectStart") {
																											while (reader.Read ()) {
																												if (reader.Token.ToString () == "ObjectEnd")
																													break;

																												if (reader.Token.ToString () == "PropertyName") {
																													if (reader.Value.ToString () == "first_name") {
																														reader.Read();
																														if (reader.Token.ToString () == "String" && reader.Value != null) {
																														}
																													}
																													else if (reader.Value.ToString () == "last_name") {
																														reader.Read();
																														if (reader.Token.ToString () == "String" && reader.Value != null) {
																														}
																													}
																													else if (reader.Value.ToString () == "fbid") {
																														reader.Read();
																														if (reader.Token.ToString () == "String" && reader.Value != null) {
																														}
																													}
																												}
																											}
																										}
																									}
																									else if (reader.Value.ToString () == "time") {
																										reader.Read();
																									}
																									else if (reader.Value.ToString () == "time_str") {
																										reader.Read();
																									}
																								} 
																								else if (bLeagueCompleted) {
																									// league_id is not a list index. The league id
																									// itself is added to the notification as a
																									// WEEKLY_RESULTS entry.
																									if (reader.Value.ToString () == "league_id") {
																										reader.Read();
																										if (reader.Value != null) {
																											int nWeeklyResultId = System.Convert.ToInt32(reader.Value.ToString());
																											newNotification.addIndex (PB_Notifications.PB_NotificationsType.WEEKLY_RESULTS, nWeeklyResultId);
																										}
																									}
																									else if (reader.Value.ToString () == "start_time") {
																										reader.Read();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																										}
																									}
																									else if (reader.Value.ToString () == "end_time") {
																										reader.Read();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																										}
																									}
																									else if (reader.Value.ToString () == "start_time_timestamp") {
																										reader.Read();
																										if (reader.Value != null) {
																										}
																									}
																									else if (reader.Value.ToString () == "end_time_timestamp") {
																										reader.Read();
																										if (reader.Value != null) {
																										}
																									}
																								}
																								else if (bEnergyGiftReceived) {
																									// Recreated when a previous gift was merged into an
																									// existing one and cleared, so the remaining keys
																									// have an object to fill.
																									if (newEnergyGift == null) {
																										newEnergyGift = new PB_EnergyGift();
																									}

																									// Logs each payload key name of an energy gift event
																									// as it is reached.
																									PlayblazerManager.PB_IMP_DebugLog ("** bIsEnergyGiftReceived " + reader.Value.ToString ());

																									if (reader.Value.ToString () == "amount") {
																										reader.Read();
																										if (reader.Value != null) {
																											newEnergyGift.amount = System.Convert.ToInt32(reader.Value.ToString());
																										}
																									} else if (reader.Value.ToString () == "from") {
																										reader.Read();
																										if (reader.Token.ToString () == "ObjectStart") {
																											while (reader.Read ()) {
																												if (reader.Token.ToString () == "ObjectEnd")
																													break;

																												if (reader.Token.ToString () == "PropertyName") {
																													if (reader.Value.ToString () == "email") {
																														reader.Read();
																														if (reader.Token.ToString () == "String" && reader.Value != null) {
																														}
																													}
																													else if (reader.Value.ToString () == "deviceid") {
																														reader.Read();
																														if (reader.Token.ToString () == "String" && reader.Value != null) {
																															newEnergyGift.deviceId = reader.Value.ToString();
																														}
																													}
																													else if (reader.Value.ToString () == "fbid") {
																														reader.Read();
																														if (reader.Token.ToString () == "String" && reader.Value != null) {
																															newEnergyGift.fbId = reader.Value.ToString();
																														}
																													}
																													else if (reader.Value.ToString () == "first_name") {
																														reader.Read();
																														if (reader.Token.ToString () == "String" && reader.Value != null) {
																															newEnergyGift.first_name = reader.Value.ToString();
																														}
																													}
																													else if (reader.Value.ToString () == "last_name") {
																														reader.Read();
																														if (reader.Token.ToString () == "String" && reader.Value != null) {
																															newEnergyGift.last_name = reader.Value.ToString();
																														}
																													}
																													else if (reader.Value.ToString () == "picture_url") {
																														reader.Read();
																														if (reader.Token.ToString () == "String" && reader.Value != null) {
																															newEnergyGift.icon_url = reader.Value.ToString();
																														}
																													}
																												}
																											}
																											// setMode runs after the sender's fields in from are
																											// read, before the gift is looked up.
																											if (newEnergyGift != null) {
																												newEnergyGift.setMode ();
																											}
																										}
																									} else if (reader.Value.ToString () == "id") {
																										// The id key gives giftId, which gates the lookup
																										// below.
																										reader.Read();
																										if (reader.Token.ToString () == "String" && reader.Value != null) {
																											newEnergyGift.giftId = reader.Value.ToString();
																										}
																									}

																									// This check runs after every payload key, not once
																									// at the end. As soon as id has been read, the gift
																									// is looked up and either added or merged, and every
																									// key after that goes through the same find-or-add
																									// path again.
																									if (newEnergyGift != null && newEnergyGift.giftId != null) {
																										PB_EnergyGift energyGift = PlayblazerManager.FindEnergyGift (newEnergyGift.giftId);
																										int	nEnergyGiftIndex = -1;
																										if (energyGift == null) {
																											nEnergyGiftIndex = PlayblazerManager.AddEnergyGift (newEnergyGift);
																										}
																										else  {
																											// A known gift takes the new data through copyGift
																											// and keeps its index. The parsed object is then
																											// dropped.
																											energyGift.copyGift (newEnergyGift);
																											nEnergyGiftIndex = energyGift.index;
																											newEnergyGift	= null;
																										}

																										if (nEnergyGiftIndex != -1) {
																											newNotification.addIndex (PB_Notifications.PB_NotificationsType.ENERGY_GIFT, nEnergyGiftIndex);
																										}
																									}
																								}
                                                                                                else if (bLevelChanged)
                                                                                                {
                                                                                                    if (newLevelChanged == null)
                                                                                                    {
                                                                                                        newLevelChanged = new PB_LevelChanged();
                                                                                                    }
                                                                                                    // profile_scores creates
                                                                                                    // newLevelChanged.profileScore on first use. Its
                                                                                                    // fields accept any numeric text with no token
                                                                                                    // checks.
                                                                                                    if (reader.Value.ToString() == "profile_scores")
                                                                                                    {
                                                                                                        reader.Read();
                                                                                                        if (reader.Token.ToString() == "ObjectStart")
                                                                                                        {
																											if (newLevelChanged.profileScore == null) {
																												newLevelChanged.profileScore = new PB_ProfileScore ();
																											}

                                                                                                            while (reader.Read())
                                                                                                            {
                                                                                                                if (reader.Token.ToString() == "ObjectEnd")
                                                                                                                    break;
                                                                                                                if (reader.Token.ToString() == "PropertyName")
                                                                                                                {
                                                                                                                    if (reader.Value.ToString() == "rp")
                                                                                                                    {
                                                                                                                        reader.Read();
																														if (reader.Value != null) {
																															newLevelChanged.profileScore.rp = System.Convert.ToSingle (reader.Value.ToString ());
																														}
                                                                                                                    }
                                                                                                                    else if (reader.Value.ToString() == "xp")
                                                                                                                    {
                                                                                                                        reader.Read();
                                                                                                                        if (reader.Value != null) {
																															newLevelChanged.profileScore.xp = System.Convert.ToSingle (reader.Value.ToString ());
																														}
                                                                                                                    }
                                                                                                                    else if (reader.Value.ToString() == "hp")
                                                                                                                    {
                                                                                                                        reader.Read();
                                                                                                                        if (reader.Value != null) {
																															newLevelChanged.profileScore.hp = System.Convert.ToSingle (reader.Value.ToString ());
																														}
                                                                                                                    }
                                                                                                                    else if (reader.Value.ToString() == "level")
                                                                                                                    {
                                                                                                                        reader.Read();
                                                                                                                        if (reader.Value != null) {
																															newLevelChanged.profileScore.level = System.Convert.ToInt32 (reader.Value.ToString ());
																														}
                                                                                                                    }
                                                                                                                    else if (reader.Value.ToString() == "wins")
                                                                                                                    {
                                                                                                                        reader.Read();
                                                                                                                        if (reader.Value != null) {
																															newLevelChanged.profileScore.wins = System.Convert.ToInt32 (reader.Value.ToString ());
																														}
                                                                                                                    }
                                                                                                                    else if (reader.Value.ToString() == "losses")
                                                                                                                    {
                                                                                                                        reader.Read();
                                                                                                                        if (reader.Value != null) {
																															newLevelChanged.profileScore.losses = System.Convert.ToInt32 (reader.Value.ToString ());
																														}
                                                                                                                    }
                                                                                                                    else if (reader.Value.ToString() == "played")
                                                                                                                    {
                                                                                                                        reader.Read();
                                                                                                                        if (reader.Value != null) {
																															newLevelChanged.profileScore.played = System.Convert.ToInt32 (reader.Value.ToString ());
																														}
                                                                                                                    }
                                                                                                                    else if (reader.Value.ToString() == "level_completion")
                                                                                                                    {
                                                                                                                        reader.Read();
                                                                                                                        if (reader.Value != null) {
																															newLevelChanged.profileScore.level_completion = System.Convert.ToSingle (reader.Value.ToString ());
																														}
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                    else if (reader.Value.ToString() == "timestamp")
                                                                                                    {
                                                                                                        // The level change's timestamp is read with
                                                                                                        // Convert.ToInt64, and the hp values are read as
                                                                                                        // floats.
                                                                                                        reader.Read();
                                                                                                        if (reader.Value != null) {
																											newLevelChanged.timestamp = System.Convert.ToInt64 (reader.Value.ToString ());
																										}
                                                                                                    }
                                                                                                    else if (reader.Value.ToString() == "new_hp")
                                                                                                    {
                                                                                                        reader.Read();
                                                                                                        if (reader.Value != null) {
																											newLevelChanged.new_hp = System.Convert.ToSingle (reader.Value.ToString ());
																										}
                                                                                                    }
                                                                                                    else if (reader.Value.ToString() == "prev_hp")
                                                                                                    {
                                                                                                        reader.Read();
																										if (reader.Value != null) {
																											newLevelChanged.prev_hp = System.Convert.ToSingle (reader.Value.ToString ());
																										}
                                                                                                    }
                                                                                                    else if (reader.Value.ToString() == "hp_difference")
                                                                                                    {
                                                                                                        reader.Read();
																										if (reader.Value != null) {
																											newLevelChanged.hp_difference = System.Convert.ToSingle (reader.Value.ToString ());
																										}
                                                                                                    }
                                                                                                    else if (reader.Value.ToString() == "new_level")
                                                                                                    {
                                                                                                        // new_level, prev_level and level_difference go
                                                                                                        // through Convert.ToInt32, so a decimal text throws
                                                                                                        // FormatException.
                                                                                                        reader.Read();
																										if (reader.Value != null) {
																											newLevelChanged.new_level = System.Convert.ToInt32 (reader.Value.ToString ());
																										}
                                                                                                    }
                                                                                                    else if (reader.Value.ToString() == "prev_level")
                                                                                                    {
                                                                                                        reader.Read();
																										if (reader.Value != null) {
																											newLevelChanged.prev_level = System.Convert.ToInt32 (reader.Value.ToString ());
																										}
                                                                                                    }
                                                                                                    else if (reader.Value.ToString() == "level_difference")
                                                                                                    {
                                                                                                        reader.Read();
																										if (reader.Value != null) {
																											newLevelChanged.level_difference = System.Convert.ToInt32 (reader.Value.ToString ());
																										}
                                                                                                    }
                                                                                                    else if (reader.Value.ToString() == "time_str")
                                                                                                    {
                                                                                                        reader.Read();
                                                                                                        if (reader.Value != null)
                                                                                                        {
                                                                                                            
                                                                                                        }
                                                                                                    }
                                                                                                }
																							}
																						}
																					}

                                                                                    // A level change is handed over only when
                                                                                    // profile_scores was present. The flag is reset so
                                                                                    // that a later event key in the same message is not
                                                                                    // added twice.
                                                                                    if (bLevelChanged && newLevelChanged != null && newLevelChanged.profileScore != null) {
                                                                                        newNotification.addLevelChanged(newLevelChanged);
																						bLevelChanged = false;
                                                                                    }
																				}
																				else if (reader.Value.ToString () == "custom") {
																					// A custom object beside the event is skipped by
																					// reading up to its first ObjectEnd.
																					reader.Read();
																					if (reader.Token.ToString () == "ObjectStart") {
																						while (reader.Read ()) {
																							if (reader.Token.ToString () == "ObjectEnd")
																								break;
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
							// Set inside the notifications branch, so a successful reply without a
							// notifications key leaves responseObject null.
							if (responseObject == null) {
								responseObject = newNotification;
							}
						}
					}
				}
			}
			break;
			
			// Turns each element of friends into a PB_Friend, merges it with or adds it to
			// PlayblazerManager's friend list, and collects the indexes in a FRIEND notification.
			case PlayblazerRequest.PB_GET_FRIEND_LIST:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				PB_Notifications newNotification = new PB_Notifications();

				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
						}
						else if (reader.Value.ToString () == "friends") {
							reader.Read ();
							if (reader.Token.ToString () == "ArrayStart") {
								// The FRIEND type is set only when a friends array is present. An
								// empty array still gives a FRIEND notification with no indexes.
								newNotification.setType(PB_Notifications.PB_NotificationsType.FRIEND);
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ArrayEnd")
										break;

									if (reader.Token.ToString () == "ObjectStart") {
										// Every branch creates the friend on demand, so an element
										// holding any handled key yields a friend.
										PB_Friend friend = null;

										while (reader.Read ()) {
											if (reader.Token.ToString () == "ObjectEnd")
												break;

											if (reader.Token.ToString () == "PropertyName") {
												if (reader.Value.ToString () == "status") {
													if (friend == null) {
														friend = new PB_Friend();
													}
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														friend.status = reader.Value.ToString ();
													}
												} 
												else if (reader.Value.ToString () == "picture") {
													// The picture is nested as picture.data.url.
													// is_silhouette sits beside url in the same data
													// object.
													if (friend == null) {
														friend = new PB_Friend();
													}
													reader.Read ();
													if (reader.Token.ToString () == "ObjectStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;

															if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "data") {
																reader.Read ();
																if (reader.Token.ToString () == "ObjectStart") {
																	while (reader.Read ()) {
																		if (reader.Token.ToString () == "ObjectEnd")
																			break;

																		if (reader.Token.ToString () == "PropertyName") {
																			if (reader.Value.ToString () == "url") {
																				reader.Read ();
																				if (reader.Token.ToString () == "String" && reader.Value != null) {
																					friend.icon_url = reader.Value.ToString ();
																				}
																			} 
																			else if (reader.Value.ToString () == "is_silhouette") {
																				reader.Read ();
																				if (reader.Token.ToString () == "Bool" && reader.Value != null) {
																					friend.is_silhouette = System.Convert.ToBoolean(reader.Value.ToString ());
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												} 
												else if (reader.Value.ToString () == "first_name") {
													if (friend == null) {
														friend = new PB_Friend();
													}
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														friend.first_name = reader.Value.ToString ();
													}
												} 
												else if (reader.Value.ToString () == "last_name") {
													if (friend == null) {
														friend = new PB_Friend();
													}
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														friend.last_name = reader.Value.ToString ();
													}
												}
												else if (reader.Value.ToString () == "name") {
													// A name key is written into first_name too, so
													// whichever of name and first_name comes later wins.
													if (friend == null) {
														friend = new PB_Friend();
													}
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														friend.first_name = reader.Value.ToString ();
													}
												}
												else if (reader.Value.ToString () == "deviceid") {
													if (friend == null) {
														friend = new PB_Friend();
													}
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														friend.deviceId = reader.Value.ToString ();
													}
												} 
												else if (reader.Value.ToString () == "id") {
													// The friend's id is stored as fbId. deviceid is
													// kept separately for other accounts.
													if (friend == null) {
														friend = new PB_Friend();
													}
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														friend.fbId = reader.Value.ToString ();
													}
												}

											}
										}

										if (friend != null) {
											// setMode runs before the duplicate lookup. FindFriend
											// searches by userId, which none of the branches above
											// assign directly.
											friend.setMode ();

											int	nFriendIndex = -1;
											PB_Friend dupFriend = PlayblazerManager.FindFriend (friend.userId);
											if (dupFriend != null) {
												// A known friend takes the new data through
												// copyFriend and keeps its index. The parsed copy is
												// released.
												dupFriend.copyFriend (friend);
												nFriendIndex = dupFriend.index;
												friend = null;
											} else {
												nFriendIndex = PlayblazerManager.AddFriend (friend);
											}

											if (nFriendIndex != -1) {
												newNotification.addIndex (PB_Notifications.PB_NotificationsType.FRIEND, nFriendIndex);
											}
										}
									}
								}
							}

							// The notification is returned even if no element produced a friend. A
							// reply without a friends key returns null instead.
							if (responseObject == null) {
								responseObject = newNotification;
							}
						}

					}
				}
			}
			break;
			
			// Collects the entries of random.data into randomUsers.random as PB_Profile objects,
			// normalising each entry's mode and id.
			case PlayblazerRequest.PB_GET_RANDOM_PROFILES:
			{
				JsonReader reader = new JsonReader (jsonString);
				PB_RandomUsers	randomUsers = new PB_RandomUsers();

				bool	bErrorRes = false;
				
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject = hashResErr;
							}
						}
						else if (reader.Value.ToString () == "random") {
							bool	bRandom = reader.Value.ToString () == "random" ? true : false;
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "data") {
										reader.Read ();
										if (reader.Token.ToString () == "ArrayStart") {
											while (reader.Read ()) {
												if (reader.Token.ToString () == "ArrayEnd")
													break;
												if (reader.Token.ToString () == "ObjectStart") {
													// A new profile is made for each object and is added
													// after its ObjectEnd, whether or not any key
													// matched.
													PB_Profile	randomProfile = new PB_Profile();
													
													while (reader.Read ()) {
														if (reader.Token.ToString () == "ObjectEnd")
															break;
														
														if (reader.Token.ToString () == "PropertyName") {
															// An entry's status is its login status, not an
															// error status, so it is stored as login_status
															// instead of going to getStatusErrorResponse.
															if (reader.Value.ToString () == "status") {
																reader.Read ();
																if (reader.Token.ToString () == "String" && reader.Value != null) {
																	randomProfile.login_status = reader.Value.ToString ();
																}
															} 
															else if (reader.Value.ToString () == "profile_scores") {
																reader.Read ();
																if (reader.Token.ToString () == "ObjectStart") {
																	while (reader.Read ()) {
																		if (reader.Token.ToString () == "ObjectEnd")
																			break;
																		
																		if (reader.Token.ToString () == "PropertyName") {
																			if (reader.Value.ToString () == "level") {
																				reader.Read ();
																				if (reader.Token.ToString () == "Int" && reader.Value != null) {
																					randomProfile.level = System.Convert.ToInt32 (reader.Value.ToString ());
																				}
																			} 
																			else if (reader.Value.ToString () == "played") {
																				reader.Read ();
																				if (reader.Token.ToString () == "Int" && reader.Value != null) {
																					randomProfile.played = System.Convert.ToInt32 (reader.Value.ToString ());
																				}
																			} 
																			else if (reader.Value.ToString () == "wins" && reader.Value != null) {
																				reader.Read ();
																				if (reader.Token.ToString () == "Int" && reader.Value != null) {
																					randomProfile.wins = System.Convert.ToInt32 (reader.Value.ToString ());
																				}
																			} 
																			else if (reader.Value.ToString () == "losses") {
																				reader.Read ();
																				if (reader.Token.ToString () == "Int" && reader.Value != null) {
																					randomProfile.losses = System.Convert.ToInt32 (reader.Value.ToString ());
																				}
																			} 
																			else if (reader.Value.ToString () == "xp") {
																				reader.Read ();
																				if (reader.Value != null) {
																					randomProfile.xp = System.Convert.ToSingle (reader.Value.ToString ());
																				}
																			} 
																			else if (reader.Value.ToString () == "hp") {
																				reader.Read ();
																				if (reader.Value != null) {
																					randomProfile.hp = System.Convert.ToSingle (reader.Value.ToString ());
																				}
																			} 
																			else if (reader.Value.ToString () == "rp") {
																				reader.Read ();
																				if (reader.Value != null) {
																					randomProfile.rp = System.Convert.ToSingle (reader.Value.ToString ());
																				}
																			} 
																			else if (reader.Value.ToString () == "level_completion") {
																				reader.Read ();
																				if (reader.Value != null) {
																					randomProfile.level_completion = System.Convert.ToSingle (reader.Value.ToString ());
																				}
																			}
																		}
																	}
																}
															} 
															else if (reader.Value.ToString () == "mode") {
																reader.Read ();
																if (reader.Token.ToString () == "String" && reader.Value != null) {
																	// mode is stored here as given and is normalised
																	// below after the entry ends.
																	randomProfile.mode = reader.Value.ToString ();
																}
															} 
															else if (reader.Value.ToString () == "id") {
																reader.Read ();
																if (reader.Token.ToString () == "String" && reader.Value != null) {
																	randomProfile.userId = reader.Value.ToString ();
																}
															} 
															else if (reader.Value.ToString () == "picture_url") {
																reader.Read ();
																if (reader.Token.ToString () == "String" && reader.Value != null) {
																	randomProfile.icon_url = reader.Value.ToString ();
																}
															} 
															else if (reader.Value.ToString () == "first_name") {
																reader.Read ();
																if (reader.Token.ToString () == "String" && reader.Value != null) {
																	randomProfile.first_name = reader.Value.ToString ();
																}
															} 
															else if (reader.Value.ToString () == "last_name") {
																reader.Read ();
																if (reader.Token.ToString () == "String" && reader.Value != null) {
																	randomProfile.last_name = reader.Value.ToString ();
																}
															} 
															else if (reader.Value.ToString () == "deviceid") {
																reader.Read ();
																if (reader.Token.ToString () == "String" && reader.Value != null) {
																	randomProfile.deviceId = reader.Value.ToString ();
																}
															}
														}
														
													}
													if (bRandom == true) {
														if (randomUsers.random == null) {
															randomUsers.random = new List<PB_Profile> ();
														}
	
														// Same mode rule as for challenges: "fb" in the
														// lowercased mode copies userId to fbId, and "guest"
														// copies it to deviceId.
														if (randomProfile.mode != null && randomProfile.userId != null) {
															string modeStr = randomProfile.mode.ToLower ();
															if (modeStr.Contains ("fb")) {
																randomProfile.mode = "fb";
																randomProfile.fbId = randomProfile.userId;
															} else if (modeStr.Contains ("guest")) {
																randomProfile.mode = "guest";
																randomProfile.deviceId = randomProfile.userId;
															}
														}
														
														randomUsers.random.Add (randomProfile);
													}
												}
											}
										}
									}
								}
							}
						}
					}
					// This runs inside the loop, so randomUsers becomes the result after the very
					// first token. A later status error still replaces it, because that assignment
					// is unconditional.
					if (responseObject == null) {
						responseObject = randomUsers;
					}
				}

			}
			break;
			
			// Reads the reply to a challenge this user sent. It fills one PB_Challenge, registers
			// or merges it by session id, updates the signed-in profile's scores and currency, and
			// reports a CHALLENGE notification.
			case PlayblazerRequest.PB_SEND_NEW_CHALLENGE:
			{
				JsonReader reader = new JsonReader (jsonString);

				bool	bErrorRes = false;
				PB_Notifications newNotification = new PB_Notifications();
				PB_Challenge parsedChallenge = null;
				// The type is fixed before parsing. The notification is returned only when a
				// challenge with a session id was read.
				newNotification.setType(PB_Notifications.PB_NotificationsType.CHALLENGE);

				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
						}

						else if (reader.Value.ToString () == "states") {
							if (parsedChallenge == null) {
								parsedChallenge = new PB_Challenge();
							}
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "you") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallenge.yourState = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "oppn") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallenge.oppnState = reader.Value.ToString ();
											}
										} 
									}
								}
							}
						}
						else if (reader.Value.ToString () == "sess_id") {
							// sess_id later decides whether this reply merges into a known
							// challenge or adds a new one.
							if (parsedChallenge == null) {
								parsedChallenge = new PB_Challenge();
							}
							reader.Read ();
							if (reader.Token.ToString () == "String" && reader.Value != null) {
								parsedChallenge.sessId = reader.Value.ToString ();
							}
						}
						else if (reader.Value.ToString () == "to") {
							// to describes the challenged user. Its id and mode are resolved into
							// fbId or deviceId once the object ends.
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (parsedChallenge == null) {
									parsedChallenge = new PB_Challenge();
								}
									
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "first_name") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallenge.first_name = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "last_name") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallenge.last_name = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "deviceid") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallenge.deviceId = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "picture_url") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallenge.icon_url = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "id") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallenge.userId = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "mode") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												// Mode is lowercased as it is read, and lowercased
												// again before the tests below.
												parsedChallenge.mode = reader.Value.ToString ().ToLower();
											}
										} 
										else if (reader.Value.ToString () == "profile_scores") {
											reader.Read ();
											if (reader.Token.ToString () == "ObjectStart") {
												if (parsedChallenge == null) {
													parsedChallenge = new PB_Challenge();
												}
												while (reader.Read ()) {
													if (reader.Token.ToString () == "ObjectEnd")
														break;
													if (reader.Token.ToString () == "PropertyName") {
														if (reader.Value.ToString () == "level") {
															reader.Read ();
															if (reader.Token.ToString () == "Int" && reader.Value != null) {
																// Only the recipient's level is kept, as
																// level_count.
																parsedChallenge.level_count = System.Convert.ToInt32 (reader.Value.ToString ());
															}
														} 
														else if (reader.Value.ToString () == "played") {
															reader.Read ();
															if (reader.Token.ToString () == "Int" && reader.Value != null) {
															}
														} 
														else if (reader.Value.ToString () == "wins" && reader.Value != null) {
															reader.Read ();
															if (reader.Token.ToString () == "Int" && reader.Value != null) {
															}
														} 
														else if (reader.Value.ToString () == "losses") {
															reader.Read ();
															if (reader.Token.ToString () == "Int" && reader.Value != null) {
															}
														}
														else if (reader.Value.ToString () == "xp") {
															reader.Read ();
														}
														else if (reader.Value.ToString () == "hp") {
															reader.Read ();
														}
														else if (reader.Value.ToString () == "rp") {
															reader.Read ();
														}
														else if (reader.Value.ToString () == "level_completion") {
															reader.Read ();
														}
													}
												}
											}
										}
									}
								}

								// parsedChallenge exists here because it was created when the to
								// object opened. The same "fb"/"guest" rule as elsewhere picks
								// fbId or deviceId.
								if (parsedChallenge.mode != null && parsedChallenge.userId != null) {
									string modeStr = parsedChallenge.mode.ToLower ();
									if (modeStr.Contains ("fb")) {
										parsedChallenge.mode = "fb";
										parsedChallenge.fbId = parsedChallenge.userId;
									} 
									else if (modeStr.Contains ("guest")) {
										parsedChallenge.mode = "guest";
										parsedChallenge.deviceId	= parsedChallenge.userId;
									}
								}
							}
						}
						else if (reader.Value.ToString () == "wallet") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "currency") {
										reader.Read ();
										if (reader.Value != null) {
											// Writes straight into PlayblazerManager.userProfile
											// with no null test, so the signed-in profile must be
											// set before this reply is parsed.
											PlayblazerManager.userProfile.currency = System.Convert.ToSingle(reader.Value.ToString ());
										}
									}
								}
							}
						}
						else if (reader.Value.ToString () == "bet") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (parsedChallenge == null) {
									parsedChallenge = new PB_Challenge();
								}
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "amount") {
										reader.Read ();
										if (reader.Value != null) {
											// bet.amount is parsed as an int from its text.
											parsedChallenge.bet_amount = System.Convert.ToInt32(reader.Value.ToString ());
										}
									}
								}
								
							}
						}
						else if (reader.Value.ToString () == "sess_scores") {
							if (parsedChallenge == null) {
								parsedChallenge = new PB_Challenge();
							}
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "you") {
											reader.Read ();
											if (reader.Value != null) {
												// sess_scores you and oppn are ints, read from any
												// numeric text.
												parsedChallenge.yourSessScore = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "oppn") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallenge.oppnSessScore = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
									}
								}
								
							}
						}
						else if (reader.Value.ToString () == "your_profile_scores") {
							// With no signed-in profile, the key's value is not read, and the
							// outer loop steps over its contents without storing them.
							if (PlayblazerManager.userProfile != null) {
								reader.Read ();
								if (reader.Token.ToString () == "ObjectStart") {
									// A challenge is created here even though these scores go to
									// userProfile, so this key alone still yields a result.
									if (parsedChallenge == null) {
										parsedChallenge = new PB_Challenge();
									}
									while (reader.Read ()) {
										if (reader.Token.ToString () == "ObjectEnd")
											break;
										
										if (reader.Token.ToString () == "PropertyName") {
											if (reader.Value.ToString () == "level") {
												reader.Read ();
												if (reader.Token.ToString () == "Int" && reader.Value != null) {
													PlayblazerManager.userProfile.level = System.Convert.ToInt32 (reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "played") {
												reader.Read ();
												if (reader.Token.ToString () == "Int" && reader.Value != null) {
													PlayblazerManager.userProfile.played = System.Convert.ToInt32 (reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "wins") {
												reader.Read ();
												if (reader.Token.ToString () == "Int" && reader.Value != null) {
													PlayblazerManager.userProfile.wins = System.Convert.ToInt32 (reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "losses") {
												reader.Read ();
												if (reader.Token.ToString () == "Int" && reader.Value != null) {
													PlayblazerManager.userProfile.losses = System.Convert.ToInt32 (reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "xp") {
												reader.Read ();
												if (reader.Value != null) {
													PlayblazerManager.userProfile.xp = System.Convert.ToSingle(reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "hp") {
												reader.Read ();
												if (reader.Value != null) {
													PlayblazerManager.userProfile.hp = System.Convert.ToSingle(reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "rp") {
												reader.Read ();
												if (reader.Value != null) {
													PlayblazerManager.userProfile.rp = System.Convert.ToSingle(reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "level_completion") {
												reader.Read ();
												if (reader.Value != null) {
													PlayblazerManager.userProfile.level_completion = System.Convert.ToSingle(reader.Value.ToString ());
												}
											}
										}
									}
								}
							}
						}
						else if (reader.Value.ToString () == "custom") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (parsedChallenge == null) {
									parsedChallenge = new PB_Challenge();
								}
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										// In this reply oppn_robot becomes robot and user_robot
										// becomes yourRobot, while rp and level keep their own
										// side names, unlike the crossed mapping in notifications.
										if (reader.Value.ToString () == "oppn_robot") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallenge.robot = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "user_robot") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallenge.yourRobot = reader.Value.ToString ();
											}
										}
										else if (reader.Value.ToString () == "user_rp") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallenge.user_rp = System.Convert.ToSingle(reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "user_level") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallenge.user_level = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "oppn_rp") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallenge.oppn_rp = System.Convert.ToSingle(reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "oppn_level") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallenge.oppn_level = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "arena") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallenge.arena = reader.Value.ToString ();
											}
										}
										else if (reader.Value.ToString () == "buff_used") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallenge.buff_used = reader.Value.ToString ();
											}
										}
										
									}
								}
								
							}
						}
					}
				}
				
				// A challenge without a session id is neither registered nor returned, and the
				// result stays null unless an error was stored.
				if (parsedChallenge != null && parsedChallenge.sessId != null) {
					int	nChallengeIndex = -1;
					PB_Challenge	dupChallenge = PlayblazerManager.FindChallenge (parsedChallenge.sessId);
					if (dupChallenge != null) {
						// A known challenge takes the parsed fields through copyChallenge and
						// keeps its index, and AssignSeqCode runs on that kept object.
						dupChallenge.copyChallenge (parsedChallenge);
						nChallengeIndex = dupChallenge.index;
						parsedChallenge = null;
						PlayblazerManager.AssignSeqCode(dupChallenge);
					} else {
						// For a new challenge, AddChallenge's index is reported, and AssignSeqCode
						// runs on the object that was added.
						nChallengeIndex = PlayblazerManager.AddChallenge (parsedChallenge);
						PlayblazerManager.AssignSeqCode(parsedChallenge);
					}
					if (nChallengeIndex != -1) {
						newNotification.addIndex(PB_Notifications.PB_NotificationsType.CHALLENGE, nChallengeIndex);
					}
					
					if (responseObject == null) {
						responseObject = newNotification;
					}
				}
			}
			break;
			
			// Reads the reply to a challenge answer. It builds a PB_ChallengeResult, attaches it
			// to the challenge with the same session id or to a new one, and updates the signed-in
			// profile.
			case PlayblazerRequest.PB_SEND_CHALLENGE_REPLY:
			{
				JsonReader reader = new JsonReader (jsonString);

				bool	bErrorRes = false;
				PB_Notifications newNotification = new PB_Notifications();
				PB_ChallengeResult parsedChallengeResult = null;
				newNotification.setType(PB_Notifications.PB_NotificationsType.CHALLENGE);

				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else {
								// An ok status creates the result object, so even a bare success
								// reply reaches the registration step if it carries a sess_id.
								if (parsedChallengeResult == null) {
									parsedChallengeResult = new PB_ChallengeResult();
								}
							}
						}

						else if (reader.Value.ToString () == "states") {
							if (parsedChallengeResult == null) {
								parsedChallengeResult = new PB_ChallengeResult();
							}
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "you") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallengeResult.yourState = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "oppn") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												parsedChallengeResult.oppnState = reader.Value.ToString ();
											}
										} 
									}
								}
							}
						}
						else if (reader.Value.ToString () == "score") {
							if (parsedChallengeResult == null) {
								parsedChallengeResult = new PB_ChallengeResult();
							}
							reader.Read ();
							// score is an object here: you becomes yourScore and oppn becomes
							// oppnScore, both as floats.
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "you") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.yourScore = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "oppn") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.oppnScore = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
									}
								}
							}
						}
						else if (reader.Value.ToString () == "sess_scores") {
							if (parsedChallengeResult == null) {
								parsedChallengeResult = new PB_ChallengeResult();
							}
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "you") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.yourSessScore = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "oppn") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.oppnSessScore = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
									}
								}
							}
						}
						else if (reader.Value.ToString () == "result") {
							if (parsedChallengeResult == null) {
								parsedChallengeResult = new PB_ChallengeResult();
							}
							reader.Read ();
							// result is stored as the server's string, with no checks on its
							// value.
							if (reader.Token.ToString () == "String" && reader.Value != null) {
								parsedChallengeResult.result = reader.Value.ToString ();
							}

						}
						else if (reader.Value.ToString () == "sess_id") {
							if (parsedChallengeResult == null) {
								parsedChallengeResult = new PB_ChallengeResult();
							}
							reader.Read ();
							if (reader.Token.ToString () == "String" && reader.Value != null) {
								parsedChallengeResult.sessId = reader.Value.ToString ();
							}
						}
						else if (reader.Value.ToString () == "your_profile_scores") {
							// Profile scores are applied only when a signed-in profile exists.
							// Otherwise the key's value is left for the outer loop to step over.
							if (PlayblazerManager.userProfile != null) {
								reader.Read ();
								if (reader.Token.ToString () == "ObjectStart") {
									while (reader.Read ()) {
										if (reader.Token.ToString () == "ObjectEnd")
											break;
										
										if (reader.Token.ToString () == "PropertyName") {
											if (reader.Value.ToString () == "level") {
												reader.Read ();
												if (reader.Token.ToString () == "Int" && reader.Value != null) {
													PlayblazerManager.userProfile.level = System.Convert.ToInt32 (reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "played") {
												reader.Read ();
												if (reader.Token.ToString () == "Int" && reader.Value != null) {
													PlayblazerManager.userProfile.played = System.Convert.ToInt32 (reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "wins") {
												reader.Read ();
												if (reader.Token.ToString () == "Int" && reader.Value != null) {
													PlayblazerManager.userProfile.wins = System.Convert.ToInt32 (reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "losses") {
												reader.Read ();
												if (reader.Token.ToString () == "Int" && reader.Value != null) {
													PlayblazerManager.userProfile.losses = System.Convert.ToInt32 (reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "xp") {
												reader.Read ();
												if (reader.Value != null) {
													PlayblazerManager.userProfile.xp = System.Convert.ToSingle(reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "hp") {
												reader.Read ();
												if (reader.Value != null) {
													PlayblazerManager.userProfile.hp = System.Convert.ToSingle(reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "rp") {
												reader.Read ();
												if (reader.Value != null) {
													PlayblazerManager.userProfile.rp = System.Convert.ToSingle(reader.Value.ToString ());
												}
											}
											else if (reader.Value.ToString () == "level_completion") {
												reader.Read ();
												if (reader.Value != null) {
													PlayblazerManager.userProfile.level_completion = System.Convert.ToSingle(reader.Value.ToString ());
												}
											}
										}
									}
								}
							}
						}
						else if (reader.Value.ToString () == "wallet") {
							if (parsedChallengeResult == null) {
								parsedChallengeResult = new PB_ChallengeResult();
							}
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "currency") {
										reader.Read ();
										// Currency is applied only when a profile is signed in.
										// The result object is created either way.
										if (reader.Value != null && PlayblazerManager.userProfile != null) {
											PlayblazerManager.userProfile.currency = System.Convert.ToSingle(reader.Value.ToString ());
										}
									}
								}
							}
						}
						else if (reader.Value.ToString () == "bet") {
							if (parsedChallengeResult == null) {
								parsedChallengeResult = new PB_ChallengeResult();
							}
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "amount") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.bet_amount = System.Convert.ToInt32(reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "total_bet_amount") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.total_bet_amount = System.Convert.ToInt32(reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "earnings") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.earnings = System.Convert.ToSingle(reader.Value.ToString ());
											}
										}
									}
								}
							}
						}
						else if (reader.Value.ToString () == "custom") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (parsedChallengeResult == null) {
									parsedChallengeResult = new PB_ChallengeResult();
								}
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										// Here the custom fields keep their own side names, with
										// no crossing, and robot names take any value's text.
										if (reader.Value.ToString () == "oppn_robot") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.oppn_robot = reader.Value.ToString ();
											}
										} 
										else if (reader.Value.ToString () == "user_robot") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.user_robot = reader.Value.ToString ();
											}
										}
										else if (reader.Value.ToString () == "user_rp") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.user_rp = System.Convert.ToSingle(reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "user_level") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.user_level = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "oppn_rp") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.oppn_rp = System.Convert.ToSingle(reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "oppn_level") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.oppn_level = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "arena") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.arena = reader.Value.ToString ();
											}
										}
										else if (reader.Value.ToString () == "buff_used") {
											reader.Read ();
											if (reader.Value != null) {
												parsedChallengeResult.buff_used = reader.Value.ToString ();
											}
										}										
									}
								}
							}
						}
					}
				}
				
				if (parsedChallengeResult != null && parsedChallengeResult.sessId != null) {
					// Results from this reply are marked NEW_RESULT, to tell them apart from
					// results delivered later through notifications.
					parsedChallengeResult.state = PB_ChallengeResult.ResultState.NEW_RESULT;

					int	nChallengeIndex = -1;
					PB_Challenge	dupChallenge = PlayblazerManager.FindChallenge (parsedChallengeResult.sessId);
					if (dupChallenge == null) {
						// For an unknown session, a blank challenge is created to carry the result
						// and is registered. A known one receives it through addResult.
						dupChallenge = new PB_Challenge ();
						dupChallenge.addResult (parsedChallengeResult);
						nChallengeIndex = PlayblazerManager.AddChallenge (dupChallenge);
					} 
					else {
						dupChallenge.addResult (parsedChallengeResult);
						nChallengeIndex = dupChallenge.index;
					}
					
					// AssignSeqCode runs on whichever challenge now holds the result.
					PlayblazerManager.AssignSeqCode(dupChallenge);

					if (nChallengeIndex != -1) {
						newNotification.addIndex(PB_Notifications.PB_NotificationsType.CHALLENGE, nChallengeIndex);
					}
					
					if (responseObject == null) {
						responseObject = newNotification;
					}
				}
			}
			break;
			
			// Decides whether a challenge may be sent and in which state, and returns a Hashtable.
			// It stores the server's fields together with a challenge_state worked out from the
			// round scores and the locally known challenge.
			case PlayblazerRequest.PB_CHECK_CHALLENGE_POSSIBLITY:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;

				// Hashtable.Add throws ArgumentException on a key that is already present, so a
				// reply that repeats sess_id or can_challenge ends parsing with an exception.
				Hashtable	hashTable = new Hashtable ();
				PB_RoundScore user_1_roundScore = null;
				PB_RoundScore user_2_roundScore = null;

				string	sessId = null;
				string challengeState = null;
				bool bCanChallenge = false;

				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else {
								// The ok entries use the same keys getRequestResponseOk fills in
								// other cases, with extraInfo added only when set.
								hashTable.Add ("status", "ok");
								hashTable.Add ("type", PlayblazerRequestError.PB_NO_ERROR);
								if (extraInfo != null) {
									hashTable.Add ("extraInfo", extraInfo);
								}
							}
						}
						else if (reader.Value.ToString () == "sess_id") {
							reader.Read ();
							if (reader.Token.ToString () == "String" && reader.Value !=null) {
								hashTable.Add ("sess_id", reader.Value.ToString ());
								sessId = reader.Value.ToString();
							}
						}
						else if (reader.Value.ToString () == "can_challenge") {
							reader.Read ();
							if (reader.Value !=null) {
								hashTable.Add ("can_challenge", reader.Value.ToString ());
								// The value's text goes through Convert.ToBoolean. LitJson gives
								// booleans as true or false, which it accepts in any case. Any
								// other text throws FormatException.
								bCanChallenge = System.Convert.ToBoolean(reader.Value.ToString());
							}
						}
						else if (reader.Value.ToString () == "round_scores") {
							reader.Read ();
							if (reader.Token.ToString () == "ArrayStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ArrayEnd")
										break;
									if (reader.Token.ToString () == "ObjectStart") {
										PB_RoundScore	roundScore = null;

										// The two round_scores slots fill in array order, just as
										// in the session parser above.
										if (user_1_roundScore == null) {
											user_1_roundScore = new PB_RoundScore();
											roundScore	= user_1_roundScore;
										}
										else if (user_2_roundScore == null) {
											user_2_roundScore = new PB_RoundScore();
											roundScore	= user_2_roundScore;
										}
										while (reader.Read ()) {
											if (reader.Token.ToString () == "ObjectEnd")
												break;
											if (reader.Token.ToString () == "PropertyName") {
												if (reader.Value.ToString () == "extra") {
													reader.Read ();
													if (reader.Token.ToString () == "ObjectStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;
														
															if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "custom") {
																reader.Read ();
																if (reader.Token.ToString () == "ObjectStart") {
																	while (reader.Read ()) {
																		if (reader.Token.ToString () == "ObjectEnd")
																			break;

																		if (reader.Token.ToString () == "PropertyName") {
																			if (reader.Value.ToString () == "oppn_robot") {
																				reader.Read ();
																				if (reader.Token.ToString () == "String" && reader.Value != null) {
																					roundScore.oppn_robot = reader.Value.ToString ();
																				}
																			} 
																			else if (reader.Value.ToString () == "user_robot") {
																				reader.Read ();
																				if (reader.Token.ToString () == "String" && reader.Value != null) {
																					roundScore.user_robot = reader.Value.ToString ();
																				}
																			}
																			else if (reader.Value.ToString () == "user_rp") {
																				reader.Read ();
																				if (reader.Value != null) {
																					roundScore.user_rp = System.Convert.ToSingle(reader.Value.ToString ());
																				}
																			} 
																			else if (reader.Value.ToString () == "user_level") {
																				reader.Read ();
																				if (reader.Value != null) {
																					roundScore.user_level = System.Convert.ToInt32 (reader.Value.ToString ());
																				}
																			}
																			else if (reader.Value.ToString () == "oppn_rp") {
																				reader.Read ();
																				if (reader.Value != null) {
																					roundScore.oppn_rp = System.Convert.ToSingle(reader.Value.ToString ());
																				}
																			} 
																			else if (reader.Value.ToString () == "oppn_level") {
																				reader.Read ();
																				if (reader.Value != null) {
																					roundScore.oppn_level = System.Convert.ToInt32 (reader.Value.ToString ());
																				}
																			} 
																			else if (reader.Value.ToString () == "arena") {
																				reader.Read ();
																				if (reader.Value != null) {
																					roundScore.arena = reader.Value.ToString ();
																				}
																			}
																			else if (reader.Value.ToString () == "buff_used") {
																				reader.Read ();
																				if (reader.Value != null) {
																					roundScore.buff_used = reader.Value.ToString ();
																				}
																			}

																		}
																	}
																}
															}

														}
													}
												}
												else if (reader.Value.ToString () == "user") {
													reader.Read ();
													if (reader.Token.ToString () == "ObjectStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;

															if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "attribs") {
																reader.Read ();
																if (reader.Token.ToString () == "ObjectStart") {
																	while (reader.Read ()) {
																		if (reader.Token.ToString () == "ObjectEnd")
																			break;

																		if (reader.Token.ToString () == "PropertyName") {
																			if (reader.Value.ToString () == "first_name") {
																				reader.Read ();
																				if (reader.Token.ToString () == "String" && reader.Value != null) {
																					roundScore.first_name = reader.Value.ToString ();
																				}
																			} 
																			else if (reader.Value.ToString () == "last_name") {
																				reader.Read ();
																				if (reader.Token.ToString () == "String" && reader.Value != null) {
																					roundScore.last_name = reader.Value.ToString ();
																				}
																			} 
																			else if (reader.Value.ToString () == "deviceid") {
																				reader.Read ();
																				if (reader.Token.ToString () == "String" && reader.Value != null) {
																					roundScore.deviceId = reader.Value.ToString ();
																				}
																			} 
																			else if (reader.Value.ToString () == "fbid") {
																				reader.Read ();
																				if (reader.Token.ToString () == "String" && reader.Value != null) {
																					roundScore.fbId = reader.Value.ToString ();
																				}
																			} 
																			else if (reader.Value.ToString () == "email") {
																				reader.Read ();
																				if (reader.Token.ToString () == "String" && reader.Value != null) {
																					roundScore.email = reader.Value.ToString ();
																				}
																			} 
																			else if (reader.Value.ToString () == "robot") {
																				reader.Read ();
																				if (reader.Token.ToString () == "String" && reader.Value != null) {
																				}
																			} 
																			else if (reader.Value.ToString () == "bodyPartsUnlocked") {
																				reader.Read ();
																				if (reader.Value != null) {
																				}
																			} 
																			else if (reader.Value.ToString () == "robotsUnlocked") {
																				reader.Read ();
																				if (reader.Value != null) {
																				}
																			} 
																			else if (reader.Value.ToString () == "missionsUnlocked") {
																				reader.Read ();
																				if (reader.Value != null) {
																				}
																			}
																		}
																	}

																	if (roundScore != null) {
																		roundScore.setMode ();
																	}
																}
															}
														}
													}
												} 
												else if (reader.Value.ToString () == "xp") {
													reader.Read ();
													if (reader.Value != null) {
														roundScore.xp = System.Convert.ToSingle (reader.Value.ToString ());
													}
												} 
												else if (reader.Value.ToString () == "hp") {
													reader.Read ();
													if (reader.Value != null) {
														roundScore.hp = System.Convert.ToSingle (reader.Value.ToString ());
													}
												} 
												else if (reader.Value.ToString () == "rp") {
													reader.Read ();
												} 
												else if (reader.Value.ToString () == "score") {
													reader.Read ();
													if (reader.Value != null) {
														roundScore.score = System.Convert.ToSingle (reader.Value.ToString ());
													}
												} 
												else if (reader.Value.ToString () == "start_time") {
													reader.Read ();
													if (reader.Value != null) {
														// start_time is kept as text on the round score.
														// end_time is only stepped past.
														roundScore.start_time = reader.Value.ToString();
													}
												} 
												else if (reader.Value.ToString () == "end_time") {
													reader.Read ();
												} 													
												else if (reader.Value.ToString () == "bet") {
													reader.Read ();
													if (reader.Token.ToString () == "ObjectStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;

															if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "amount") {
																reader.Read ();
																if (reader.Value != null) {
																	roundScore.bet_amount = System.Convert.ToInt32 (reader.Value.ToString ());
																}
															}
														}

													}
												}
											}
										}
									}
								}

							}
						}
					}
				}

				// A state is worked out only when the reply gave a session id and can_challenge
				// was true. Otherwise the state is first_challenge.
				if (sessId != null && bCanChallenge) {
					PB_Challenge dupChallenge = PlayblazerManager.FindChallenge (sessId);
					// -1 marks a score as not found. A real score of exactly -1 would read as
					// missing.
					float	yourScore = -1.0f;
					float	oppnScore = -1.0f;
					if (dupChallenge != null) {
						if (user_1_roundScore != null && user_1_roundScore.userId != null) {
							// The round score is merged into the challenge first, and the score is
							// read from the challenge afterwards, so the sides must be checked
							// after copyChallenge.
							dupChallenge.copyChallenge (user_1_roundScore);							
							// A round score whose userId, fbId or deviceId equals USER_LOGIN_ID
							// gives yourScore. Otherwise, a match with the challenge's own ids
							// gives oppnScore.
							if ((user_1_roundScore.userId != null && user_1_roundScore.userId == PlayblazerManager.USER_LOGIN_ID) 
							    || (user_1_roundScore.fbId != null && user_1_roundScore.fbId == PlayblazerManager.USER_LOGIN_ID)
							    || (user_1_roundScore.deviceId != null && user_1_roundScore.deviceId == PlayblazerManager.USER_LOGIN_ID)) {
								yourScore = dupChallenge.yourScore;
							}
							else if ((user_1_roundScore.userId != null && dupChallenge.userId != null && user_1_roundScore.userId == dupChallenge.userId) 
							         || (user_1_roundScore.fbId != null && dupChallenge.fbId != null &&  user_1_roundScore.fbId == dupChallenge.fbId)
							         || (user_1_roundScore.deviceId != null && dupChallenge.deviceId != null && user_1_roundScore.deviceId == dupChallenge.deviceId)) {
								oppnScore = dupChallenge.oppnScore;
							}
							user_1_roundScore = null;
						}
						
						if (user_2_roundScore != null && user_2_roundScore.userId != null) {
							dupChallenge.copyChallenge (user_2_roundScore);							
							if ((user_2_roundScore.userId != null && user_2_roundScore.userId == PlayblazerManager.USER_LOGIN_ID) 
							    || (user_2_roundScore.fbId != null && user_2_roundScore.fbId == PlayblazerManager.USER_LOGIN_ID)
							    || (user_2_roundScore.deviceId != null && user_2_roundScore.deviceId == PlayblazerManager.USER_LOGIN_ID)) {
								yourScore = dupChallenge.yourScore;
							}
							else if ((user_2_roundScore.userId != null && dupChallenge.userId != null && user_2_roundScore.userId == dupChallenge.userId) 
							         || (user_2_roundScore.fbId != null && dupChallenge.fbId != null && user_2_roundScore.fbId == dupChallenge.fbId)
							         || (user_2_roundScore.deviceId != null && dupChallenge.deviceId != null && user_2_roundScore.deviceId == dupChallenge.deviceId)) {
								oppnScore = dupChallenge.oppnScore;
							}
							user_2_roundScore = null;
						}
					} 
					
					// For example, oppn found and yours missing gives challenge_reply, and both
					// missing gives new_challenge. When yourScore was found, no state key is added
					// at all.
					if (oppnScore != -1.0f) {
						if (yourScore == -1.0f) {
							challengeState = "challenge_reply";
						}
					}
					else if (oppnScore == -1.0f) {
						if (yourScore == -1.0f) {
							challengeState = "new_challenge";
						}
					}
					
				}
				else {
					challengeState = "first_challenge";
				}
				
				// The key is added only when a state was chosen, so callers must allow for
				// challenge_state being absent.
				if (challengeState != null) {
					hashTable.Add ("challenge_state", challengeState);
				}

				if (responseObject == null) {
					responseObject = hashTable;
				}
			}
			break;
			
			// Reads leaderboards into one PB_Leaderboard. It has the user's own ranks under you
			// and two ranked lists, global and friends.
			case PlayblazerRequest.PB_GET_USER_LEADERBOARD:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;

				PB_Leaderboard	leaderBoard = null;

				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
						}

						else if (reader.Value.ToString () == "leaderboards") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (leaderBoard == null) {
									leaderBoard = new PB_Leaderboard();
								}
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;

									if (reader.Token.ToString () == "PropertyName") {
										// All five categories write into the same leaderBoard.
										// Their global and friends entries go into one list each,
										// in reply order, and the you fields hold the values of
										// the last category read.
										if (reader.Value.ToString () == "level" || reader.Value.ToString () == "rp" ||  reader.Value.ToString () == "wins" || reader.Value.ToString () == "played" || reader.Value.ToString () == "ratio") {
											reader.Read ();
											if (reader.Token.ToString () == "ObjectStart") {
												while (reader.Read ()) {
													if (reader.Token.ToString () == "ObjectEnd")
														break;
													if (reader.Token.ToString () == "PropertyName") {
														if (reader.Value.ToString () == "you") {
															if (leaderBoard.you == null) {
																leaderBoard.you = new PB_Score();
															}

															// The user's display fields come from the signed-in
															// profile, because the reply's you object carries
															// only ranks and scores.
															if (PlayblazerManager.userProfile != null) {
																if (PlayblazerManager.userProfile.userId != null) {
																    leaderBoard.you.userId = string.Empty + PlayblazerManager.userProfile.userId;
																}
																if (PlayblazerManager.userProfile.mode != null) {
																    leaderBoard.you.mode = string.Empty + PlayblazerManager.userProfile.mode;
																}
																if (PlayblazerManager.userProfile.first_name != null) {
																    leaderBoard.you.first_name = string.Empty + PlayblazerManager.userProfile.first_name;
																}
																if (PlayblazerManager.userProfile.last_name != null) {
																    leaderBoard.you.last_name = string.Empty + PlayblazerManager.userProfile.last_name;
																}
																if (PlayblazerManager.userProfile.icon_url != null) {
																    leaderBoard.you.icon_url = string.Empty + PlayblazerManager.userProfile.icon_url;
																}
															}

															reader.Read ();
															if (reader.Token.ToString () == "ObjectStart") {
																while (reader.Read ()) {
																	if (reader.Token.ToString () == "ObjectEnd")
																		break;
																	
																	if (reader.Token.ToString () == "PropertyName") {
																		if (reader.Value.ToString () == "rank_friends") {
																			reader.Read ();
																			if (reader.Value != null) {
																				// rank_friends and rank_global are ints. ratio and
																				// rp are floats, read from any numeric text.
																				leaderBoard.you.rank_friends = System.Convert.ToInt32 (reader.Value.ToString ());
																			}

																		}
																		else if (reader.Value.ToString () == "rank_global") {
																			reader.Read ();
																			if (reader.Value != null) {
																				leaderBoard.you.rank_global = System.Convert.ToInt32 (reader.Value.ToString ());
																			}
																			
																		}
																		else if (reader.Value.ToString () == "level") {
																			reader.Read ();
																			if (reader.Value != null) {
																				leaderBoard.you.level = System.Convert.ToInt32 (reader.Value.ToString ());
																			}
																			
																		}
																		else if (reader.Value.ToString () == "wins") {
																			reader.Read ();
																			if (reader.Value != null) {
																				leaderBoard.you.wins = System.Convert.ToInt32 (reader.Value.ToString ());
																			}
																			
																		}
																		else if (reader.Value.ToString () == "played") {
																			reader.Read ();
																			if (reader.Value != null) {
																				leaderBoard.you.played = System.Convert.ToInt32 (reader.Value.ToString ());
																			}
																			
																		}
																		else if (reader.Value.ToString () == "ratio") {
																			reader.Read ();
																			if (reader.Value != null) {
																				leaderBoard.you.ratio = System.Convert.ToSingle (reader.Value.ToString ());
																			}
																			
																		}
																		else if (reader.Value.ToString () == "rp") {
																			reader.Read ();
																			if (reader.Value != null) {
																				leaderBoard.you.rp = System.Convert.ToSingle (reader.Value.ToString ());
																			}
																			
																		}
																	}
																}
															}
														}
														else if (reader.Value.ToString () == "global") {
															reader.Read ();
															if (reader.Token.ToString () == "ArrayStart") {
																while (reader.Read ()) {
																	if (reader.Token.ToString () == "ArrayEnd")
																		break;
																	if (reader.Token.ToString () == "ObjectStart") {
																		// The list is created on the first entry, so a
																		// category with an empty array leaves global as it
																		// was.
																		if (leaderBoard.global == null) {
																			leaderBoard.global = new List<PB_Score> ();
																		}
																		PB_Score	score = new PB_Score ();
																		while (reader.Read ()) {
																			if (reader.Token.ToString () == "ObjectEnd")
																				break;

																			if (reader.Token.ToString () == "PropertyName") {
																				if (reader.Value.ToString () == "user") {
																					reader.Read();
																					if (reader.Token.ToString () == "ObjectStart") {
																						while (reader.Read ()) {
																							if (reader.Token.ToString () == "ObjectEnd")
																								break;

																							// A global entry's identity is nested as
																							// user.attribs. The friends entries below use flat
																							// keys instead.
																							if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "attribs") {
																								reader.Read();
																								if (reader.Token.ToString () == "ObjectStart") {
																									while (reader.Read ()) {
																										if (reader.Token.ToString () == "ObjectEnd")
																											break;

																										if (reader.Token.ToString () == "PropertyName") {
																											if (reader.Value.ToString () == "first_name") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													score.first_name = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "last_name") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													score.last_name = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "deviceid") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													score.deviceId = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "fbid") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													score.fbId = reader.Value.ToString ();
																												}
																											} 
																											else if (reader.Value.ToString () == "picture_url") {
																												reader.Read ();
																												if (reader.Token.ToString () == "String" && reader.Value != null) {
																													score.icon_url = reader.Value.ToString ();
																												}
																											}
																										}
																									}
																								}
																							}
																						}

																						if (score != null) {
																							// setMode runs after the global entry's attribs are
																							// read, before its rank and scores finish filling
																							// in.
																							score.setMode();
																						}
																					}
																				}
																				else if (reader.Value.ToString() == "rank") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.rank = System.Convert.ToInt32 (reader.Value.ToString ());
																					}
																				}
																				else if (reader.Value.ToString() == "level") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.level = System.Convert.ToInt32 (reader.Value.ToString ());
																					}
																				}
																				else if (reader.Value.ToString() == "wins") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.wins = System.Convert.ToInt32 (reader.Value.ToString ());
																					}
																				}
																				else if (reader.Value.ToString() == "played") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.played = System.Convert.ToInt32 (reader.Value.ToString ());
																					}
																				}
																				else if (reader.Value.ToString() == "rp") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.rp = System.Convert.ToSingle (reader.Value.ToString ());
																					}
																				}																
																				else if (reader.Value.ToString() == "ratio") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.ratio = System.Convert.ToSingle (reader.Value.ToString ());
																					}
																				}
																			}
																		}

																		// Every object in the array is added, even one that
																		// carried no handled keys.
																		leaderBoard.global.Add(score);
																	}
																}
															}
														} 
														else if (reader.Value.ToString () == "friends") {
															reader.Read ();
															if (reader.Token.ToString () == "ArrayStart") {
																while (reader.Read ()) {
																	if (reader.Token.ToString () == "ArrayEnd")
																		break;
																	if (reader.Token.ToString () == "ObjectStart") {
																		if (leaderBoard.friends == null) {
																			leaderBoard.friends = new List<PB_Score> ();
																		}
																		PB_Score	score = new PB_Score ();
																		while (reader.Read ()) {
																			if (reader.Token.ToString () == "ObjectEnd")
																				break;

																			if (reader.Token.ToString () == "PropertyName") {
																				if (reader.Value.ToString () == "fbid") {
																					reader.Read();
																					if (reader.Token.ToString () == "String" && reader.Value != null) {
																						score.fbId = reader.Value.ToString ();
																					}
																				}
																				else if (reader.Value.ToString () == "deviceid") {
																					reader.Read();
																					if (reader.Token.ToString () == "String" && reader.Value != null) {
																						score.deviceId = reader.Value.ToString ();
																					}
																				}
																				else if (reader.Value.ToString () == "fname") {
																					reader.Read();
																					if (reader.Token.ToString () == "String" && reader.Value != null) {
																						score.first_name = reader.Value.ToString ();
																					}
																				}
																				else if (reader.Value.ToString () == "lname") {
																					reader.Read();
																					if (reader.Token.ToString () == "String" && reader.Value != null) {
																						score.last_name = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "rank") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.rank = System.Convert.ToInt32 (reader.Value.ToString ());
																					}
																				}
																				else if (reader.Value.ToString () == "level") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.level = System.Convert.ToInt32 (reader.Value.ToString ());
																					}
																				}
																				else if (reader.Value.ToString () == "wins") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.wins = System.Convert.ToInt32 (reader.Value.ToString ());
																					}
																				}
																				else if (reader.Value.ToString () == "played") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.played = System.Convert.ToInt32 (reader.Value.ToString ());
																					}
																				}
																				else if (reader.Value.ToString () == "rp") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.rp = System.Convert.ToSingle (reader.Value.ToString ());
																					}
																				}																
																				else if (reader.Value.ToString () == "ratio") {
																					reader.Read();
																					if (reader.Value != null) {
																						score.ratio = System.Convert.ToSingle (reader.Value.ToString ());
																					}
																				}
																				else if (reader.Value.ToString () == "picture_url") {
																					reader.Read();
																					if (reader.Token.ToString () == "String" && reader.Value != null) {
																						score.icon_url = reader.Value.ToString ();
																					}
																				}
																			}
																		}

																		if (score != null) {
																			// setMode runs after all the friend entry's keys,
																			// since its identity fields are flat and may come in
																			// any order.
																			score.setMode();
																		}

																		leaderBoard.friends.Add(score);
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				
				// Without a leaderboards object the result stays null, unless a status error was
				// stored.
				if (responseObject == null && leaderBoard != null) {
					responseObject = leaderBoard;
				}
			}
			break;
			
			case PlayblazerRequest.PB_INVITE_FRIEND:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break;
			
			case PlayblazerRequest.PB_SHARE_SCORE:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break;	
			   
			// Returns the profile scores that the server confirms after a set. The result is
			// tagged with this request's index.
			case PlayblazerRequest.PB_SET_PROFILE_SCORES:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;

				PB_ProfileScore	profileScore = null;
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else {
								if (profileScore == null) {
									profileScore = new PB_ProfileScore();
								}
								// request_index ties the score object back to this PB_Request's
								// index field, so the caller can match the reply to what it sent.
								profileScore.request_index = index;
							}
						}
						else if (reader.Value.ToString () == "profile_scores") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (profileScore == null) {
									profileScore = new PB_ProfileScore();
								}
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "level") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												// The four counters need Int tokens, while xp, hp,
												// rp and level_completion take any numeric text, the
												// same as in the profile readers.
												profileScore.level = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "played") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												profileScore.played = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "wins") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												profileScore.wins = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "losses") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												profileScore.losses = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "xp") {
											reader.Read ();
											if (reader.Value != null) {
												profileScore.xp = System.Convert.ToSingle(reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "hp") {
											reader.Read ();
											if (reader.Value != null) {
												profileScore.hp = System.Convert.ToSingle(reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "rp") {
											reader.Read ();
											if (reader.Value != null) {
												profileScore.rp = System.Convert.ToSingle(reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "level_completion") {
											reader.Read ();
											if (reader.Value != null) {
												profileScore.level_completion = System.Convert.ToSingle(reader.Value.ToString ());
											}
										}
									}
								}
							}
						}
					}
				}
				
				if (responseObject == null) {
					responseObject = profileScore;
				}
			}
			break;
			 
			case PlayblazerRequest.PB_REGISTER_DEVICE_TOKEN:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break;
			 
			case PlayblazerRequest.PB_UN_REGISTER_DEVICE_TOKEN:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break;
			
			// Returns the server time in a Hashtable with ok entries, timestamp as a long and
			// time_str as text.
			case PlayblazerRequest.PB_GET_CURRENT_TIME:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				
				Hashtable	hashTable = new Hashtable ();
				
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else {
								hashTable.Add ("status", "ok");
								hashTable.Add ("type", PlayblazerRequestError.PB_NO_ERROR);
								if (extraInfo != null) {
									hashTable.Add ("extraInfo", extraInfo);
								}
							}
						}
						else if (reader.Value.ToString () == "timestamp") {
							reader.Read ();
							if (reader.Value !=null) {
								// The timestamp is boxed as a long, so readers of the table must
								// cast to long, not int.
								hashTable.Add ("timestamp", System.Convert.ToInt64(reader.Value.ToString ()));
							}
						}
						else if (reader.Value.ToString () == "time_str") {
							reader.Read ();
							if (reader.Value !=null) {
								hashTable.Add ("time_str", reader.Value.ToString ());	
							}
						}
					}
				}

				if (responseObject == null) {
					responseObject = hashTable;
				}
			}
			break;
			
			// Same shape and rules as setting profile scores, including the request_index tag on
			// an ok status.
			case PlayblazerRequest.PB_GET_PROFILE_SCORES:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				
				PB_ProfileScore	profileScore = null;
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else {
								if (profileScore == null) {
									profileScore = new PB_ProfileScore();
								}
								profileScore.request_index = index;
							}
						}
						else if (reader.Value.ToString () == "profile_scores") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (profileScore == null) {
									profileScore = new PB_ProfileScore();
								}
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "level") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												profileScore.level = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "played") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												profileScore.played = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "wins") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												profileScore.wins = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "losses") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												profileScore.losses = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "xp") {
											reader.Read ();
											if (reader.Value != null) {
												profileScore.xp = System.Convert.ToSingle(reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "hp") {
											reader.Read ();
											if (reader.Value != null) {
												profileScore.hp = System.Convert.ToSingle(reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "rp") {
											reader.Read ();
											if (reader.Value != null) {
												profileScore.rp = System.Convert.ToSingle(reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "level_completion") {
											reader.Read ();
											if (reader.Value != null) {
												profileScore.level_completion = System.Convert.ToSingle(reader.Value.ToString ());
											}
										}
									}
								}
							}
						}
					}
				}
				
				if (responseObject == null) {
					responseObject = profileScore;
				}
			}
			break;
			
			case PlayblazerRequest.PB_POST_NOTIFICATION:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break;
			
			// Builds a PB_LeagueTime from league, which gives ids and start and end times, and
			// from time_remaining, which gives the split countdown. An ok status alone creates it.
			case PlayblazerRequest.PB_GET_LEAGUE_TIME:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				
				PB_LeagueTime	leagueTime = null;
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else if (leagueTime == null) {
								leagueTime = new PB_LeagueTime();
							}
						}
						else if (reader.Value.ToString () == "league") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (leagueTime == null) {
									leagueTime = new PB_LeagueTime();
								}
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "league_id") {
											reader.Read ();
											if (reader.Value != null) {
												leagueTime.league_id = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "start_time") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												leagueTime.start_time = reader.Value.ToString ();
											}
										}
										else if (reader.Value.ToString () == "end_time") {
											reader.Read ();
											if (reader.Token.ToString () == "String" && reader.Value != null) {
												leagueTime.end_time = reader.Value.ToString ();
											}
										}
										else if (reader.Value.ToString () == "start_time_timestamp") {
											reader.Read ();
											if (reader.Value != null) {
												// Start and end timestamps are read as longs.
												// league_id and the countdown parts are ints.
												leagueTime.start_timeStamp = System.Convert.ToInt64(reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "end_time_timestamp") {
											reader.Read ();
											if (reader.Value != null) {
												leagueTime.end_timeStamp = System.Convert.ToInt64(reader.Value.ToString ());
											}
										}
									}
								}
							}
						}
						else if (reader.Value.ToString () == "time_remaining") {
							// time_remaining gives seconds, minutes, hours, days and total_seconds
							// as separate ints, stored as given with no checks between them.
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (leagueTime == null) {
									leagueTime = new PB_LeagueTime();
								}
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "seconds") {
											reader.Read ();
											if (reader.Value != null) {
												leagueTime.seconds = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "hours") {
											reader.Read ();
											if (reader.Value != null) {
												leagueTime.hours = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "minutes") {
											reader.Read ();
											if (reader.Value != null) {
												leagueTime.minutes = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "days") {
											reader.Read ();
											if (reader.Value != null) {
												leagueTime.days = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "total_seconds") {
											reader.Read ();
											if (reader.Value != null) {
												leagueTime.total_seconds = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
									}
								}
							}
						}
					}
				}
				
				if (responseObject == null) {
					responseObject = leagueTime;
				}
			}
			break;
			
			// Returns getRequestResponseOk's table with seconds_to_regenerate added as text. The
			// table exists only after an ok status, so status must come before this key in the
			// reply.
			case PlayblazerRequest.PB_GET_ENERGY_REGEN_TIME:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				
				Hashtable	hashTable = null;
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							hashTable = getStatusErrorResponse (reader);
							if (hashTable != null) {
								bErrorRes = true;
								responseObject	= hashTable;
							}
							else {
								// The ok table is made here on success, and the keys below are
								// added to it.
								hashTable = getRequestResponseOk (request, extraInfo);
							}
						}
						else if (reader.Value.ToString () == "seconds_to_regenerate") {
							reader.Read ();
							if (reader.Value != null) {
								// The seconds are stored as the value's text, so callers must
								// parse them.
								hashTable.Add ("seconds_to_regenerate", reader.Value.ToString ());
							}
						}
					}
				}
				
				if (responseObject == null) {
					responseObject = hashTable;
				}
			}
			break;
			
			// Returns the ok table with the wallet's currency added as text. The same rule applies
			// that status must come before the wallet key.
			case PlayblazerRequest.PB_GET_WALLET_CURRENCY:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				
				Hashtable	hashTable = null;
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							hashTable = getStatusErrorResponse (reader);
							if (hashTable != null) {
								bErrorRes = true;
								responseObject	= hashTable;
							}
							else {
								hashTable = getRequestResponseOk (request, extraInfo);
							}
						}
						else if (reader.Value.ToString () == "wallet") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "currency") {
										reader.Read ();
										if (reader.Value != null) {
											hashTable.Add ("currency", reader.Value.ToString ());
										}
									}
								}
							}
						}
					}
				}
				
				if (responseObject == null) {
					responseObject = hashTable;
				}
			}
			break;
			
			// Credit and debit replies share one parser, and the new balance is read from
			// updated_wallet.currency.
			case PlayblazerRequest.PB_CREDIT_WALLET_CURRENCY:
			case PlayblazerRequest.PB_DEBIT_WALLET_CURRENCY:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				
				Hashtable	hashTable = null;
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							hashTable = getStatusErrorResponse (reader);
							if (hashTable != null) {
								bErrorRes = true;
								responseObject	= hashTable;
							}
							else {
								hashTable = getRequestResponseOk (request, extraInfo);
							}
						}
						else if (reader.Value.ToString () == "updated_wallet") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									if (reader.Token.ToString () == "PropertyName" && reader.Value.ToString () == "currency") {
										reader.Read ();
										if (reader.Value != null) {
											hashTable.Add ("currency", reader.Value.ToString ());
										}
									}
								}
							}
						}
					}
				}
				
				if (responseObject == null) {
					responseObject = hashTable;
				}
			}
			break;
			
			// Deleting a single session needs only the shared reduction of the reply.
			case PlayblazerRequest.PB_DELETE_SESSION:
			{
				responseObject = getCommonResponse(jsonString);
			}
			break;
			
			// Applies the outcome of a bulk session delete. extraInfo holds the requested session
			// ids, and every requested session that did not fail is marked deleted and removed
			// locally, with its index reported.
			case PlayblazerRequest.PB_BULK_DELETE_SESSIONS:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				PB_Notifications newNotification = new PB_Notifications();
				// The type stays NONE unless an ok status is seen, so an unconfirmed reply reports
				// no deletions.
				newNotification.setType(PB_Notifications.PB_NotificationsType.NONE);

				int		failedSessionCounts = -1;
				List<string> failedSessions = null;

				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else {
								newNotification.setType(PB_Notifications.PB_NotificationsType.SESSIONS_DELETED);
							}
						}
						else if (reader.Value.ToString () == "failed_count") {
							reader.Read();
							if (reader.Value != null) {
								failedSessionCounts = System.Convert.ToInt32(reader.Value.ToString());
								// extraInfo is read as a JSON array of session id strings. These
								// are the ids checked against the failures below.
								List<string> inputSessions = JsonMapper.ToObject<List<string>>(extraInfo);
								// With no failures, every requested session found locally is
								// marked deleted and removed, and its index is added to the
								// notification.
								if (failedSessionCounts == 0) {
									foreach (string sessId in inputSessions) {
										PB_Challenge sessionToDelete = PlayblazerManager.FindChallenge(sessId);
										if (sessionToDelete != null) {
											sessionToDelete.setDeleted();
											sessionToDelete.setRemoved();
											PlayblazerManager.PB_IMP_DebugLog("Session Deleted index := " + sessionToDelete.index);
											newNotification.addIndex(PB_Notifications.PB_NotificationsType.SESSIONS_DELETED, sessionToDelete.index);

										}
									}
								} else {
									// parse failure messages and tag those sessions as "not deleted"
									
									reader.Read();
									// The code requires failed_requests to be the key right after
									// failed_count's value. Otherwise failedSessions stays null
									// and nothing is marked.
									if (reader.Token.ToString() == "PropertyName" && reader.Value.ToString() == "failed_requests") {
										reader.Read();
										if (reader.Token.ToString() == "ArrayStart") {
											while (reader.Read()) {
												if (reader.Token.ToString() == "ArrayEnd") 
													break;
												
												if (reader.Token.ToString() == "ObjectStart") {
													if (failedSessions == null) {
														failedSessions = new List<string>();
													}
													while (reader.Read()) {
														if (reader.Token.ToString () == "ObjectEnd")
															break;
														
														if (reader.Token.ToString() == "PropertyName") {
															if (reader.Value.ToString () == "sess_id") {
																reader.Read();
																if (reader.Value != null) {
																	string failedSessionID = reader.Value.ToString();
																	// Each failure entry's sess_id is collected. Other
																	// keys in the entry are passed over.
																	failedSessions.Add (failedSessionID);
																}
															} else if (reader.Value.ToString() == "error") {
																reader.Read();
																if (reader.Token.ToString() == "PropertyName" && reader.Value.ToString() == "error") {
																	reader.Read();
																	if (reader.Token.ToString() == "ObjectStart") {
																		while (reader.Read()) {
																			if (reader.Token.ToString () == "ObjectEnd")
																				break;
																			
																			if (reader.Token.ToString() == "PropertyName") {
																				if (reader.Value.ToString () == "message") {
																					reader.Read();
																					if (reader.Token.ToString() == "String") {
																					}
																				} else if (reader.Value.ToString() == "code") {
																					reader.Read();
																					if (reader.Token.ToString() == "Int" && reader.Value != null) {
																					}
																				} else if (reader.Value.ToString() == "code_str") {
																					reader.Read();
																					if (reader.Token.ToString() == "String" && reader.Value != null) {
																					}
																				}
																			}
																		}
																	}
																}
															} 
														}
														
													}
												}
											}
										}
									}

									// For example, requested [a, b, c] with failed [b] marks a and
									// c deleted and removed and reports their indexes. b is left
									// unchanged.
									if (failedSessions != null) {
										foreach (string sessId in inputSessions) {
											bool bFound = false;
											foreach (string failedSessId in failedSessions) {
												if (sessId == failedSessId) {
													bFound = true;
													break;
												}
											}

											PB_Challenge sessionToDelete = PlayblazerManager.FindChallenge(sessId);
											if (!bFound) {
												if (sessionToDelete != null) {
													sessionToDelete.setDeleted();
													sessionToDelete.setRemoved();
													PlayblazerManager.PB_IMP_DebugLog("Session Deleted index := " + sessionToDelete.index);
													newNotification.addIndex(PB_Notifications.PB_NotificationsType.SESSIONS_DELETED, sessionToDelete.index);
												}
											}
											else {
											}
											
										}
										// The list is emptied and dropped, so a second
										// failed_count key would start collecting again from
										// empty.
										failedSessions.Clear();
										failedSessions = null;
									}
								}
							}
						} 
					}
				}
				
				if (responseObject == null) {
					responseObject = newNotification;
				}
			}
			break;
			
			// Builds a PB_WeeklyResults from league_id and results, with totals, bet figures and
			// win_list and loss_list entries of PB_User.
			case PlayblazerRequest.PB_GET_WEEKLY_RESULTS:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				
				PB_WeeklyResults weeklyResults = null;
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else if (weeklyResults == null) {
								weeklyResults = new PB_WeeklyResults();
							}
						}
						
						else if (reader.Value.ToString () == "league_id") {
							if (weeklyResults == null) {
								weeklyResults = new PB_WeeklyResults();
							}
							reader.Read ();
							if (reader.Value != null) {
								// league_id creates the results object if needed and is parsed as
								// an int.
								weeklyResults.league_id = System.Convert.ToInt32(reader.Value.ToString ());
							}
						}
						else if (reader.Value.ToString () == "results") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (weeklyResults == null) {
									weeklyResults = new PB_WeeklyResults();
								}
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "total_played") {
											reader.Read ();
											if (reader.Value != null) {
												weeklyResults.total_played = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "total_losses") {
											reader.Read ();
											if (reader.Value != null) {
												weeklyResults.total_losses = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "total_wins") {
											reader.Read ();
											if (reader.Value != null) {
												weeklyResults.total_wins = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "total_oppn") {
											reader.Read ();
											if (reader.Value != null) {
												weeklyResults.total_oppn = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "win_percentage") {
											reader.Read ();
											if (reader.Value != null) {
												// win_percentage is a float, and the totals are ints
												// read from any numeric text.
												weeklyResults.win_percentage = System.Convert.ToSingle (reader.Value.ToString ());
											}
										}
										else if (reader.Value.ToString () == "bets") {
											reader.Read ();
											if (reader.Token.ToString () == "ObjectStart") {
												while (reader.Read ()) {
													if (reader.Token.ToString () == "ObjectEnd")
														break;
													if (reader.Token.ToString () == "PropertyName") {
														if (reader.Value.ToString () == "wins") {
															reader.Read ();
															if (reader.Value != null) {
																// Inside bets, wins, losses and played are ints and
																// earnings is a float, stored under bets_ names.
																weeklyResults.bets_wins = System.Convert.ToInt32 (reader.Value.ToString ());
															}
														}
														else if (reader.Value.ToString () == "losses") {
															reader.Read ();
															if (reader.Value != null) {
																weeklyResults.bets_losses = System.Convert.ToInt32 (reader.Value.ToString ());
															}
														}
														else if (reader.Value.ToString () == "played") {
															reader.Read ();
															if (reader.Value != null) {
																weeklyResults.bets_played = System.Convert.ToInt32 (reader.Value.ToString ());
															}
														}
														else if (reader.Value.ToString () == "earnings") {
															reader.Read ();
															if (reader.Value != null) {
																weeklyResults.bets_earnings = System.Convert.ToSingle (reader.Value.ToString ());
															}
														}
													}
												}
											}
										}
										else if (reader.Value.ToString () == "win_list") {
											reader.Read();
											if (reader.Token.ToString () == "ArrayStart") {
												while (reader.Read ()) {
													if (reader.Token.ToString () == "ArrayEnd")
														break;

													if (reader.Token.ToString () == "ObjectStart") {
														// Each win_list element becomes a new PB_User, and
														// it is added after its ObjectEnd.
														PB_User user = new PB_User();

														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;
															if (reader.Token.ToString () == "PropertyName") {
																if (reader.Value.ToString () == "wins") {
																	reader.Read ();
																	if (reader.Value != null) {
																		// In these lists an entry's wins is stored in
																		// yourSessScore and its losses in session_score.
																		user.yourSessScore = System.Convert.ToInt32 (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "losses") {
																	reader.Read ();
																	if (reader.Value != null) {
																		user.session_score = System.Convert.ToInt32 (reader.Value.ToString ());
																	}
																}
																else if (reader.Value.ToString () == "user") {
																	reader.Read ();
																	if (reader.Token.ToString() == "ObjectStart") {
																		while (reader.Read ()) {
																			if (reader.Token.ToString () == "ObjectEnd")
																				break;
																			if (reader.Token.ToString () == "PropertyName") {
																				if (reader.Value.ToString () == "first_name") {
																					reader.Read ();
																					if (reader.Value != null) {
																						// Names and picture are read with no String test, so
																						// a number would be stored as its text.
																						user.first_name = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "last_name") {
																					reader.Read ();
																					if (reader.Value != null) {
																						user.last_name = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "deviceid") {
																					reader.Read ();
																					if (reader.Token.ToString () == "String" && reader.Value != null) {
																						user.deviceId = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "fbid") {
																					reader.Read ();
																					if (reader.Value != null) {
																						user.fbId = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "picture_url") {
																					reader.Read ();
																					if (reader.Value != null) {
																						user.icon_url = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "profile_scores") {
																					reader.Read ();
																					if (reader.Token.ToString() == "ObjectStart") {
																						while (reader.Read ()) {
																							if (reader.Token.ToString () == "ObjectEnd")
																								break;
																							if (reader.Token.ToString () == "PropertyName") {
																								if (reader.Value.ToString () == "level") {
																									reader.Read ();
																									if (reader.Token.ToString () == "Int" && reader.Value != null) {
																										user.level = System.Convert.ToInt32 (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "played") {
																									reader.Read ();
																									if (reader.Token.ToString () == "Int" && reader.Value != null) {
																										user.played = System.Convert.ToInt32 (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "wins") {
																									reader.Read ();
																									if (reader.Token.ToString () == "Int" && reader.Value != null) {
																										user.wins = System.Convert.ToInt32 (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "losses") {
																									reader.Read ();
																									if (reader.Token.ToString () == "Int" && reader.Value != null) {
																										user.losses = System.Convert.ToInt32 (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "xp") {
																									reader.Read ();
																									if (reader.Value != null) {
																										user.xp = System.Convert.ToSingle (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "hp") {
																									reader.Read ();
																									if (reader.Value != null) {
																										user.hp = System.Convert.ToSingle (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "rp") {
																									reader.Read ();
																									if (reader.Value != null) {
																										user.rp = System.Convert.ToSingle (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "level_completion") {
																									reader.Read ();
																									if (reader.Value != null) {
																										
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																		
																		if (user != null) {
																			// setMode runs once the user object is read, before
																			// the entry's wins or losses may still follow.
																			user.setMode();
																		}
																	}
																}
															}
														}

														if (user != null) {
															// weeklyResults exists here, because the results
															// object created it.
															if (weeklyResults.win_list == null) {
																weeklyResults.win_list = new List<PB_User>();
															}

															weeklyResults.win_list.Add(user);
														}
													}
												}
											}
										}
										else if (reader.Value.ToString () == "loss_list") {
											reader.Read();
											if (reader.Token.ToString () == "ArrayStart") {
												while (reader.Read ()) {
													if (reader.Token.ToString () == "ArrayEnd")
														break;
													
													if (reader.Token.ToString () == "ObjectStart") {
														// Loss entries are parsed the same way as win
														// entries and go to loss_list.
														PB_User user = new PB_User();
														
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;
															if (reader.Token.ToString () == "PropertyName") {
																if (reader.Value.ToString () == "wins") {
																	reader.Read ();
																	if (reader.Value != null) {
																		user.yourSessScore = System.Convert.ToInt32 (reader.Value.ToString ());
																	}
																} 
																else if (reader.Value.ToString () == "losses") {
																	reader.Read ();
																	if (reader.Value != null) {
																		user.session_score = System.Convert.ToInt32 (reader.Value.ToString ());
																	}
																}
																else if (reader.Value.ToString () == "user") {
																	reader.Read ();
																	if (reader.Token.ToString() == "ObjectStart") {
																		while (reader.Read ()) {
																			if (reader.Token.ToString () == "ObjectEnd")
																				break;
																			if (reader.Token.ToString () == "PropertyName") {
																				if (reader.Value.ToString () == "first_name") {
																					reader.Read ();
																					if (reader.Value != null) {
																						user.first_name = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "last_name") {
																					reader.Read ();
																					if (reader.Value != null) {
																						user.last_name = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "deviceid") {
																					reader.Read ();
																					if (reader.Token.ToString () == "String" && reader.Value != null) {
																						user.deviceId = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "fbid") {
																					reader.Read ();
																					if (reader.Value != null) {
																						user.fbId = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "picture_url") {
																					reader.Read ();
																					if (reader.Value != null) {
																						user.icon_url = reader.Value.ToString ();
																					}
																				} 
																				else if (reader.Value.ToString () == "profile_scores") {
																					reader.Read ();
																					if (reader.Token.ToString() == "ObjectStart") {
																						while (reader.Read ()) {
																							if (reader.Token.ToString () == "ObjectEnd")
																								break;
																							if (reader.Token.ToString () == "PropertyName") {
																								if (reader.Value.ToString () == "level") {
																									reader.Read ();
																									if (reader.Token.ToString () == "Int" && reader.Value != null) {
																										user.level = System.Convert.ToInt32 (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "played") {
																									reader.Read ();
																									if (reader.Token.ToString () == "Int" && reader.Value != null) {
																										user.played = System.Convert.ToInt32 (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "wins") {
																									reader.Read ();
																									if (reader.Token.ToString () == "Int" && reader.Value != null) {
																										user.wins = System.Convert.ToInt32 (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "losses") {
																									reader.Read ();
																									if (reader.Token.ToString () == "Int" && reader.Value != null) {
																										user.losses = System.Convert.ToInt32 (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "xp") {
																									reader.Read ();
																									if (reader.Value != null) {
																										user.xp = System.Convert.ToSingle (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "hp") {
																									reader.Read ();
																									if (reader.Value != null) {
																										user.hp = System.Convert.ToSingle (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "rp") {
																									reader.Read ();
																									if (reader.Value != null) {
																										user.rp = System.Convert.ToSingle (reader.Value.ToString ());
																									}
																								} 
																								else if (reader.Value.ToString () == "level_completion") {
																									reader.Read ();
																									if (reader.Value != null) {
																										
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																		
																		if (user != null) {
																			user.setMode();
																		}
																	}
																}
															}
														}

														if (user != null) {
															if (weeklyResults.loss_list == null) {
																weeklyResults.loss_list = new List<PB_User>();
															}
															
															weeklyResults.loss_list.Add(user);
														}
													}
												}
											}
										}
									}
								}
								
							}
						}
					}
				}

				if (responseObject == null) {
					responseObject = weeklyResults;
				}
			}
			break;
			
			// Builds a PB_Stats from stats. An ok status alone creates it, so a successful reply
			// without stats returns an empty object.
			case PlayblazerRequest.PB_GET_USER_STATS:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				
				PB_Stats stats = null;
				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else if (stats == null) {
								stats = new PB_Stats();
							}
						}
						else if (reader.Value.ToString () == "stats") {
							reader.Read ();
							if (reader.Token.ToString () == "ObjectStart") {
								if (stats == null) {
									stats = new PB_Stats();
								}
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "challenges_played") {
											reader.Read ();
											if (reader.Value != null) {
												stats.challenges_played = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "robots_unlocked") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												// robots_unlocked needs an Int token, while the
												// other stats accept any numeric text.
												stats.robots_unlocked = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "energy_gifts_sent") {
											reader.Read ();
											if (reader.Value != null) {
												stats.energy_gifts_sent = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "win_loss_ratio") {
											reader.Read ();
											if (reader.Value != null) {
												stats.win_loss_ratio = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "challenges_won") {
											reader.Read ();
											if (reader.Value != null) {
												stats.challenges_won = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "best_challenge_time") {
											reader.Read ();
											if (reader.Value != null) {
												stats.best_challenge_time = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "challenges_lost") {
											reader.Read ();
											if (reader.Value != null) {
												stats.challenges_lost = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "fights_played") {
											reader.Read ();
											if (reader.Value != null) {
												stats.fights_played = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "total_time_spent_in_seconds") {
											reader.Read ();
											if (reader.Value != null) {
												// total_time_spent_in_seconds is stored as a long in
												// total_time_spent.
												stats.total_time_spent = System.Convert.ToInt64 (reader.Value.ToString ());
											}
										} 
									}
								}
							}
						}
					}
				}
				if (responseObject == null) {
					responseObject = stats;
				}
			}
			break;
			
			
			// Gifting energy needs only the shared reduction of the reply.
			case PlayblazerRequest.PB_GIFT_ENERGY_TO_FRIEND:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break;
			
			// Reads received energy gifts, registers or merges each with PlayblazerManager by gift
			// id, and reports their indexes as an ENERGY_GIFT notification.
			case PlayblazerRequest.PB_GET_GIFTS_RECEIVED_LIST:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				PB_Notifications	newNotification = new PB_Notifications();
				newNotification.setType(PB_Notifications.PB_NotificationsType.NONE);

				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject = hashResErr;
							}
							else {
							}
						}
						else if (reader.Value.ToString () == "req_count") {
							reader.Read();
							if (reader.Value != null) {
								int	nRequestCount = System.Convert.ToInt32(reader.Value.ToString ());
								// A positive req_count switches the type to ENERGY_GIFT. Zero or
								// less returns getNoDataErrorResponse and stops the loop.
								if (nRequestCount > 0) {
									newNotification.setType(PB_Notifications.PB_NotificationsType.ENERGY_GIFT);
								}
								else {
									bErrorRes = true;
									responseObject = getNoDataErrorResponse(request);
								}
							}
						}
						else if (reader.Value.ToString () == "requests") {
							reader.Read ();
							if (reader.Token.ToString () == "ArrayStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ArrayEnd")
										break;
									if (reader.Token.ToString () == "ObjectStart") {
										// Each request element gets a new gift object. Only gifts
										// with a req_id are registered.
										PB_EnergyGift	energyGift = new PB_EnergyGift();
										
										while (reader.Read ()) {
											if (reader.Token.ToString () == "ObjectEnd")
												break;
											
											if (reader.Token.ToString () == "PropertyName") {
												// Logs every key name of a gift request as it is
												// read.
												PlayblazerManager.PB_IMP_DebugLog("energy gift prop := " + reader.Value.ToString());
												if (reader.Value.ToString () == "req_id") {
													reader.Read();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
														energyGift.giftId = reader.Value.ToString();
													}
												} 
												else if (reader.Value.ToString () == "sent_time") {
													reader.Read ();
													if (reader.Token.ToString () == "String" && reader.Value != null) {
													}
												} 
												else if (reader.Value.ToString () == "amount") {
													reader.Read ();
													if (reader.Value != null) {
														energyGift.amount = System.Convert.ToInt32 (reader.Value.ToString ());
													}
												} 
												else if (reader.Value.ToString () == "from") {
													reader.Read ();
													if (reader.Token.ToString () == "ObjectStart") {
														while (reader.Read ()) {
															if (reader.Token.ToString () == "ObjectEnd")
																break;
															
															if (reader.Token.ToString () == "PropertyName") {
																if (reader.Value.ToString () == "fbid") {
																	reader.Read();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		energyGift.fbId = reader.Value.ToString ();
																	}
																}
																else if (reader.Value.ToString () == "deviceid") {
																	reader.Read();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		energyGift.deviceId = reader.Value.ToString ();
																	}
																}
																else if (reader.Value.ToString () == "mode") {
																	reader.Read();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		energyGift.mode = reader.Value.ToString ();
																	}
																}
																else if (reader.Value.ToString () == "first_name") {
																	reader.Read();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		energyGift.first_name = reader.Value.ToString ();
																	}
																}
																else if (reader.Value.ToString () == "last_name") {
																	reader.Read();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		energyGift.last_name = reader.Value.ToString ();
																	}
																}
																else if (reader.Value.ToString () == "picture_url") {
																	reader.Read();
																	if (reader.Token.ToString () == "String" && reader.Value != null) {
																		energyGift.icon_url = reader.Value.ToString ();
																	}
																}
															}
														}

														if (energyGift != null) {
															// setMode runs after the sender's fields in from are
															// read.
															energyGift.setMode ();
														}
													}
												}
											}
										}
										
										if (energyGift != null && energyGift.giftId != null) {
											PlayblazerManager.PB_IMP_DebugLog("************ energyGift **********");
											// Dumps the parsed gift to the log before it is looked
											// up.
											energyGift.console();
											PlayblazerManager.PB_IMP_DebugLog("************ ********** **********");
											
											// A known gift id takes the new data through copyGift
											// and keeps its index. A new one is added, and
											// AddEnergyGift's index is reported.
											PB_EnergyGift	dupEnergyGift = PlayblazerManager.FindEnergyGift (energyGift.giftId);
											int	nEnergyGiftIndex = -1;
											if (dupEnergyGift == null) {
												nEnergyGiftIndex = PlayblazerManager.AddEnergyGift (energyGift);
											}
											else {
												dupEnergyGift.copyGift (energyGift);
												nEnergyGiftIndex = dupEnergyGift.index;
												energyGift = null;
											}

											if (nEnergyGiftIndex != -1) {
												newNotification.addIndex (PB_Notifications.PB_NotificationsType.ENERGY_GIFT, nEnergyGiftIndex);
											}
										}
									}
								}
							}
						}
					}
				}
				
				if (responseObject == null) {
					responseObject = newNotification;
				}
			}
			break;
			
			
			// Applies the outcome of redeeming gifts. It updates the signed-in profile's scores,
			// marks each requested gift that did not fail as redeemed, and turns failures into a
			// Gift Expired error.
			case PlayblazerRequest.PB_REDEEM_GIFTS:
			{
				JsonReader reader = new JsonReader (jsonString);
				bool	bErrorRes = false;
				PB_Notifications newNotification = new PB_Notifications();
				newNotification.setType(PB_Notifications.PB_NotificationsType.NONE);

				int		failedGiftCounts = -1;
				List<string> failedGifts = null;

				while (!bErrorRes && reader.Read ()) {
					if (reader.Token.ToString () == "PropertyName") {
						if (reader.Value.ToString () == "status") {
							Hashtable hashResErr = getStatusErrorResponse (reader);
							if (hashResErr != null) {
								bErrorRes = true;
								responseObject	= hashResErr;
							}
							else {
								newNotification.setType(PB_Notifications.PB_NotificationsType.ENERGY_GIFT);
							}
						}
						else if (reader.Value.ToString () == "profile_scores") {
							// Writes straight into PlayblazerManager.userProfile with no null
							// test, so a signed-in profile must exist when a reply carries
							// profile_scores.
							reader.Read();
							if (reader.Token.ToString() == "ObjectStart") {
								while (reader.Read ()) {
									if (reader.Token.ToString () == "ObjectEnd")
										break;
									
									if (reader.Token.ToString () == "PropertyName") {
										if (reader.Value.ToString () == "level") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												PlayblazerManager.userProfile.level = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "played") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												PlayblazerManager.userProfile.played = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "wins") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												PlayblazerManager.userProfile.wins = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "losses") {
											reader.Read ();
											if (reader.Token.ToString () == "Int" && reader.Value != null) {
												PlayblazerManager.userProfile.losses = System.Convert.ToInt32 (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "xp") {
											reader.Read ();
											if (reader.Value != null) {
												PlayblazerManager.userProfile.xp = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "hp") {
											reader.Read ();
											if (reader.Value != null) {
												PlayblazerManager.userProfile.hp = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "rp") {
											reader.Read ();
											if (reader.Value != null) {
												PlayblazerManager.userProfile.rp = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
										else if (reader.Value.ToString () == "level_completion") {
											reader.Read ();
											if (reader.Value != null) {
												PlayblazerManager.userProfile.level_completion = System.Convert.ToSingle (reader.Value.ToString ());
											}
										} 
									}
								}
							}
						}
						else if (reader.Value.ToString () == "failed_count") {
							reader.Read();
							if (reader.Value != null) {
								failedGiftCounts = System.Convert.ToInt32(reader.Value.ToString());
								// extraInfo is read as a JSON array of gift ids. These are checked
								// against the failures below.
								List<string> inputGifts = JsonMapper.ToObject<List<string>>(extraInfo);
								// With no failures, every requested gift found locally is marked
								// redeemed and reported.
								if (failedGiftCounts == 0) {
									foreach (string giftId in inputGifts) {
										PB_EnergyGift giftToDelete = PlayblazerManager.FindEnergyGift(giftId);
										if (giftToDelete != null) {
											giftToDelete.setRedeemed();
											newNotification.addIndex(PB_Notifications.PB_NotificationsType.ENERGY_GIFT, giftToDelete.index);
										}
									}
								} else {
									// As in bulk delete, failed_requests must be the key right
									// after failed_count's value, or no gift is marked.
									reader.Read();
									if (reader.Token.ToString() == "PropertyName" && reader.Value.ToString() == "failed_requests") {
										reader.Read();
										if (reader.Token.ToString() == "ArrayStart") {
											while (reader.Read()) {
												if (reader.Token.ToString() == "ArrayEnd") 
													break;
												
												if (reader.Token.ToString() == "ObjectStart") {
													if (failedGifts == null) {
														failedGifts = new List<string>();
													}
													while (reader.Read()) {
														if (reader.Token.ToString () == "ObjectEnd")
															break;
														
														if (reader.Token.ToString() == "PropertyName") {
															if (reader.Value.ToString () == "req_id") {
																reader.Read();
																if (reader.Value != null) {
																	string failedGiftId = reader.Value.ToString();
																	failedGifts.Add (failedGiftId);
																}
															}
															else if (reader.Value.ToString() == "error") {
																reader.Read();
																if (reader.Token.ToString() == "PropertyName" && reader.Value.ToString() == "error") {
																	reader.Read();
																	if (reader.Token.ToString() == "ObjectStart") {
																		while (reader.Read()) {
																			if (reader.Token.ToString () == "ObjectEnd")
																				break;
																			
																			if (reader.Token.ToString() == "PropertyName") {
																				if (reader.Value.ToString () == "message") {
																					reader.Read();
																					if (reader.Token.ToString() == "String") {
																					}
																				} else if (reader.Value.ToString() == "code") {
																					reader.Read();
																					if (reader.Token.ToString() == "Int" && reader.Value != null) {
																					}
																				} 
																			}
																		}
																	}
																}
															} 
														}
														
													}
												}
											}
										}
									}
									
									// For example, requested [g1, g2] with failed [g2] marks g1
									// redeemed and reported, marks g2 expired, and makes the Gift
									// Expired error the result.
									if (failedGifts != null) {
										foreach (string giftId in inputGifts) {
											bool bFound = false;
											foreach (string failedGiftId in failedGifts) {
												if (giftId == failedGiftId) {
													bFound = true;
													break;
												}
											}
											PB_EnergyGift giftToRedeem = PlayblazerManager.FindEnergyGift(giftId);
											
											if (!bFound) {
												if (giftToRedeem != null) {
													giftToRedeem.setRedeemed();
													newNotification.addIndex(PB_Notifications.PB_NotificationsType.ENERGY_GIFT, giftToRedeem.index);
												}
											}
											else {
												// Each failed gift builds its own error table, so
												// the last failure seen is the one returned. The
												// flag ends the outer loop after this key.
												Hashtable error = getRequestResponseError(request, -70008, "Gift Expired");
												if (giftToRedeem != null) {
													giftToRedeem.setExpired();
												}
												if (error != null) {
													bErrorRes = true;
													responseObject = error;
												}
											}
											
										}
										failedGifts.Clear();
										failedGifts = null;
									}
								}
							}
						} 
					}
				}
				
				// If no failure occurred, the notification of redeemed gifts is returned.
				if (responseObject == null) {
					responseObject = newNotification;
				}
		    }
			break;
			
			// Migrating a profile needs only the shared reduction of the reply.
			case PlayblazerRequest.PB_MIGRATE_PROFILE:
			{
				responseObject = getCommonResponse (jsonString);
			}
			break;
			}
		}
		else {
			// Null or non-JSON input skips parsing and returns the parse-error response for this
			// request kind.
			responseObject = getParsingErrorResponse(request);
		}
		// DONE is set on every path that returns normally, whether the result is data, an error
		// table or null.
		status = PB_Request.PB_requestState.DONE;
		return responseObject;
	}
}
