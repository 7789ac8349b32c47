/*
 * Turns each request, keyed by cellno, into a Result whose Title is "OK" or "Error" and whose
 * Detail holds the reply lines. Most public entry points follow the same path. They reject empty
 * input, then call CheckUser so ConfigData.AS400_CON points at the caller's customer before any
 * parsing or back-end call, and record the raw request through DockUpdateMs.DataDockMultiPro. They
 * then parse the text with DataPro and read through DockLoadData or write through DockUpdateAs.
 * When a write returns an error, the same request goes to DockUpdateMs.SaveDockMultiPro, and that
 * call's answer becomes the reported error. Exceptions inside the try blocks become fixed
 * messages, and some are also sent to DockSaveError or Log.
 */
using System;
using System.Collections.Generic;

namespace DockLibrary
{
    /// <summary>
    /// Has no fields, so each call builds its own DataPro, DockLoadData and DockUpdateAs; the only
    /// shared state it writes is ConfigData.AS400_CON.
    /// </summary>
    public class Process
    {
        #region Load dock
       /// <summary>
       /// The raw text is logged with empty control and pro values before LoadHeader parses it, so
       /// the log entry exists even when parsing later fails.
       /// </summary>
       public Result GetLoadHeader(string cellno, string data)
        {
            Result mResult;
            BasicUserInfo userObj;

            if (string.IsNullOrEmpty(data))
            {
                mResult = new Result();
                mResult.Title = "Error";
                mResult.Detail.Add("Input Data is null or empty.");
                return mResult;
            }
            mResult = CheckUser(cellno, out userObj);
            if (mResult != null)
                return mResult;

            DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, "", "", "GetLoadHeader", data);

            return LoadHeader(cellno, data);
        }

       /// <summary>
       /// Unlike the header calls, this request is logged inside LoadDetail after parsing, so the
       /// log entry carries the header's Crhctrl.
       /// </summary>
       public Result GetLoadDetail(string cellno, string data)
       {
           Result mResult = new Result();
           BasicUserInfo userObj;

           if (string.IsNullOrEmpty(data))
           {
               mResult.Title = "Error";
               mResult.Detail.Add("Input Data is null or empty.");
               return mResult;
           }

           mResult = CheckUser(cellno, out userObj);
           if (mResult != null) return mResult;

           // The method name passed here is used only as the log label; GetUnloadDetail shares
           // this path with its own label.
           return LoadDetail(userObj, cellno, data, "GetLoadDetail");
       }
        #endregion

        #region Unload Dock
       /// <summary>
       /// Runs the same checks and logging as GetLoadHeader, but UnloadHeader parses the text into
       /// Trm, Unit and Trip values instead of a door.
       /// </summary>
       public Result GetUnloadHeader(string cellno, string data)
       {
           Result mResult = new Result();
           BasicUserInfo userObj;

           if (string.IsNullOrEmpty(data))
           {
               mResult.Title = "Error";
               mResult.Detail.Add("Input Data is null or empty.");
               return mResult;
           }
           mResult = CheckUser(cellno, out userObj);
           if (mResult != null)
               return mResult;

           DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, "", "","GetUnloadHeader", data);

           return UnloadHeader(cellno, data);
       }
       /// <summary>
       /// Reads through the same LoadDetail path as GetLoadDetail, so both end in
       /// DockLoadData.GetLoadDetail; only the log label differs.
       /// </summary>
       public Result GetUnloadDetail(string cellno, string data)
       {
           Result mResult = new Result();
           BasicUserInfo userObj;

           if (string.IsNullOrEmpty(data))
           {
               mResult.Title = "Error";
               mResult.Detail.Add("Input Data is null or empty.");
               return mResult;
           }

           mResult = CheckUser(cellno, out userObj);
           if (mResult != null) return mResult;

           return LoadDetail(userObj, cellno, data, "GetUnloadDetail");
       }
        #endregion

        #region Check User

       /// <summary>
       /// Returns null on success and an error Result otherwise, so callers test for null rather
       /// than for a Title; userObj is usable only when the return is null.
       /// </summary>
       public Result CheckUser(string cellno,out BasicUserInfo userObj)
        {
            string mErr = null;
            

            DataProMs aDataPro = new DataProMs();
            userObj = null;
            mErr = aDataPro.GetUserInfo(cellno, out userObj);
            Result mResult;
            // The checks run in this order: a lookup error message wins over a missing user, which
            // wins over a missing connection string. For example, a found user with Conn_String ""
            // yields "Invalid Customer."
            if (mErr != null)
            {
                mResult = new Result();
                mResult.Title = "Error";
                mResult.Detail.Add(mErr);
                return mResult;
            }
            else if (userObj == null)
            {
                mResult = new Result();
                mResult.Title = "Error";
                mResult.Detail.Add("Permission Denied.");
                return mResult;
            }
            else if (string.IsNullOrEmpty(userObj.Conn_String))
            {
                mResult = new Result();
                mResult.Title = "Error";
                mResult.Detail.Add("Invalid Customer.");
                return mResult;
            }
            else
            {
                // Points this thread's later data calls at this customer's back end; a request
                // on another thread keeps its own customer's.
                ConfigData.AS400_CON = userObj.Conn_String;

                return null;
            }           
        }
        #endregion

        #region Load Door

        /// <summary>
        /// Does a two-step lookup: DataPro parses the text into Trm and Door, GetDoorInfo resolves
        /// them to a DockDoorObject, and that object's Crctrl, Crunit and Crdes feed GetLoadHeader,
        /// whose text becomes the single Detail line on success.
        /// </summary>
        private Result LoadHeader(string cellno, string data)
        {
            string mErr = null;
            string outData = null;
            DataPro aDataPro = new DataPro();
            try
            {
                HdrDoorInfoObject HdrDoorInfoObj;
                HdrDoorInfoObj = aDataPro.GetHdrDoorInfoObj(data);
                DockLoadData aDockLoadData = new DockLoadData();

                DockDoorObject doorObj;
                mErr = aDockLoadData.GetDoorInfo(cellno, HdrDoorInfoObj.Trm, HdrDoorInfoObj.Door, out doorObj);
                // GetLoadHeader runs only when the door lookup returned no error; otherwise the
                // lookup's message is what the caller sees.
                if (mErr == null)
                {
                    mErr = aDockLoadData.GetLoadHeader(cellno, doorObj.Crctrl, doorObj.Crunit, doorObj.Crdes, out outData);                    
                }
            }
            catch (Exception)
            {
                // Any exception, for example from a null parse result, is replaced by this fixed
                // text, and the original message is dropped.
                mErr = "Error for load header info";
            }
            return GetResult(mErr, outData);
        }

        /// <summary>
        /// Parses the header text, logs the request under the header's Crhctrl with the caller's
        /// label, then asks DockLoadData for the detail lines. Unlike the header paths, an
        /// exception's own message is returned to the caller here.
        /// </summary>
        private Result LoadDetail(BasicUserInfo userObj, string cellno, string headerData, string method)
        {
            string mErr = null;
            List<string> detailData = null;
            DataPro aDataPro = new DataPro();
            try
            {
                DockHeaderObject HeaderObj;
                HeaderObj = aDataPro.GetHeaderObj(headerData);
                DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, HeaderObj.Crhctrl, "", method, headerData);
                DockLoadData aDockLoadData = new DockLoadData();
                mErr = aDockLoadData.GetLoadDetail(cellno, HeaderObj, out detailData);

                
            }
            catch (Exception ex)
            {
                mErr = ex.Message;
            }
            return GetResult(mErr, detailData);
        }

        #endregion

        #region Unload Door

        /// <summary>
        /// Has no door step: the parsed Trm, Unit and Trip go straight to GetUnloadHeader.
        /// </summary>
        private Result UnloadHeader(string cellno, string data)
        {
            string mErr = null;
            string outData = null;

            DataPro aDataPro = new DataPro();
            try
            {
                HdrTripInfoObject HdrTripInfoObj;
                HdrTripInfoObj = aDataPro.GetHdrTripInfoObj(data);

                DockLoadData aDockLoadData = new DockLoadData();
                mErr = aDockLoadData.GetUnloadHeader(cellno, HdrTripInfoObj.Trm, HdrTripInfoObj.Unit, HdrTripInfoObj.Trip, out outData);
            }
            catch (Exception)
            {
                mErr = "Error for getting header info.";
            }
            return GetResult(mErr, outData);
        }


        #endregion

        #region Common Method

        /// <summary>
        /// Maps an error string to a Result, where null or empty means success and the single
        /// Detail line is outData, which may itself be null. For example, (null, "OK") gives Title
        /// OK with Detail ["OK"], and ("x", null) gives Title Error with Detail ["x"].
        /// </summary>
        private Result GetResult(string mErr, string outData)
        {
            Result mResult = new Result();
            if (string.IsNullOrEmpty(mErr))
            {
                mResult.Title = "OK";
                mResult.Detail.Add(outData);
            }
            else
            {
                mResult.Title = "Error";
                mResult.Detail.Add(mErr);
            }
            return mResult;
        }

        /// <summary>
        /// On success, copies every string in order; a null list becomes the one line "No Detail
        /// Data for the Unit.", while an empty list leaves Detail empty.
        /// </summary>
        private Result GetResult(string mErr, List<string> outData)
        {
            Result mResult = new Result();
            if (string.IsNullOrEmpty(mErr))
            {
                mResult.Title = "OK";
                if (outData == null)
                {
                    mResult.Detail.Add("No Detail Data for the Unit.");
                }
                else
                {
                    foreach (string data in outData)
                    {
                        mResult.Detail.Add(data);
                    }
                } 
            }
            else
            {
                mResult.Title = "Error";
                mResult.Detail.Add(mErr);
            }
            return mResult;
        }

        #endregion

        #region Update Detail
        /// <summary>
        /// IsNumber on PhproNo gates the write; a non-numeric pro number is reported as an error
        /// after the request has already been logged.
        /// </summary>
        public Result UpLoadDetail(string cellno, string data)
        {
            string mErr = null;
            string outData = null;
            BasicUserInfo userObj ;
            Result mResult;
            DataPro aDataPro;
            DockDetailObject DetailObj;
            DockUpdateAs aUpdateAs;

            try
            {
                // Validation sits inside the try, so these early returns pass straight out without
                // reaching the catch.
                if (string.IsNullOrEmpty(data))
                {
                    mErr = "Input Data is null or empty.";
                    return GetResult(mErr, outData);
                }

                mResult = CheckUser(cellno, out userObj);
                if (mResult != null)
                {
                    return mResult;
                }
                aDataPro = new DataPro();
                DetailObj = aDataPro.GetDetailObj(data);

                // Logging happens before the pro number is checked, so rejected requests are
                // recorded too.
                DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, DetailObj.Crdctrl, DetailObj.PhproNo, "UpLoadDetail", data);
               
                if (IsNumber(DetailObj.PhproNo))
                {
                    aUpdateAs = new DockUpdateAs();
                    mErr = aUpdateAs.UpdateDetail(cellno, DetailObj);
                    // When UpdateDetail reports an error, the request goes to SaveDockMultiPro and
                    // its return replaces the error, so a null return there makes the caller see
                    // OK even though the direct update did not succeed.
                    if (mErr != null)
                    {
                        mErr = DockUpdateMs.SaveDockMultiPro(userObj.Cust_ID, cellno, DetailObj.Crdctrl, DetailObj.PhproNo, "UpLoadDetail", data);
                    }
        
                }
                else
                {
                    mErr = "The Pro# is not correct.";
                }
                // Set on every branch that reaches here; GetResult shows it only when mErr is null
                // or empty.
                outData = "OK";
            }
            catch (Exception ex)
            {
                // The exception text goes to DockSaveError with control "0" and type "D" on a
                // background thread, while the caller gets only the generic message below.
                mErr = ex.Message;
                DockSaveError dockerr = new DockSaveError();
                dockerr.Save(cellno, "0", "D", mErr);
                mErr = "Error for updating detail info.";
            }

            return GetResult(mErr, outData);
        }

        /// <summary>
        /// Mirrors UpLoadDetail step for step, but calls DockUpdateAs.RemoveDetail and tags
        /// background error records with type "R".
        /// </summary>
        public Result RemoveDetail(string cellno, string data)
        {
            string mErr = null;
            string outData = null;
            BasicUserInfo userObj;
            Result mResult;
            DataPro aDataPro;
            DockDetailObject DetailObj;
            DockUpdateAs aUpdateAs;

            try
            {
                if (string.IsNullOrEmpty(data))
                {
                    mErr = "Input Data is null or empty.";
                    return GetResult(mErr, outData);
                }

                mResult = CheckUser(cellno, out userObj);
                if (mResult != null)
                {
                    return mResult;
                }
                aDataPro = new DataPro();
                DetailObj = aDataPro.GetDetailObj(data);

                DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, DetailObj.Crdctrl, DetailObj.PhproNo, "RemoveDetail", data);

                if (IsNumber(DetailObj.PhproNo))
                {
                    aUpdateAs = new DockUpdateAs();
                    mErr = aUpdateAs.RemoveDetail(cellno, DetailObj);
                    if (mErr != null)
                    {
                        mErr = DockUpdateMs.SaveDockMultiPro(userObj.Cust_ID, cellno, DetailObj.Crdctrl, DetailObj.PhproNo, "RemoveDetail", data);
                    }
                }
                else
                {
                    mErr = "The Pro# is not correct.";
                }
                outData = "OK";
            }
            catch (Exception ex)
            {
                mErr = ex.Message;
                DockSaveError dockerr = new DockSaveError();
                dockerr.Save(cellno, "0", "R", mErr);
                mErr = "Error for removing detail info.";
            }

            return GetResult(mErr, outData);
        }
        /// <summary>
        /// Picks one of three writes by the exception code: removal, UpdateExistExcept or
        /// UpdateExcept, with CheckExistException deciding between the last two.
        /// </summary>
        public Result UploadException(string cellno, string data)
        {
            string mErr = null;
            string outData = null;
            BasicUserInfo userObj;
            Result mResult;
            DataPro aDataPro;
            DockExceptObject ExceptObj;
            DockUpdateAs aUpdateAs;
            System.Data.DataTable dt;

            try
            {
                if (string.IsNullOrEmpty(data))
                {
                    mErr = "Input Data is null or empty.";
                    return GetResult(mErr, outData);
                }

                mResult = CheckUser(cellno, out userObj);
                if (mResult != null)
                {
                    return mResult;
                }
                aDataPro = new DataPro();
                ExceptObj = aDataPro.GetExceptObj(data);

                DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, ExceptObj.Cdecrtl, ExceptObj.Cdepro, "UploadException", data);
                
                if (IsNumber(ExceptObj.Cdepro))
                {                    
                    // A code that is null, empty or shorter than three characters leads to
                    // removal; for example, "AB" removes, while "ABC" goes on to the existence
                    // check.
                    if (string.IsNullOrEmpty(ExceptObj.Cdexcod) || ExceptObj.Cdexcod.Length < 3)//remove exist exception
                    {
                        aUpdateAs = new DockUpdateAs();
                        mErr = aUpdateAs.RemoveExistExcept(cellno, ExceptObj);
                        if (mErr != null)
                        {
                            mErr = DockUpdateMs.SaveDockMultiPro(userObj.Cust_ID, cellno, ExceptObj.Cdecrtl, ExceptObj.Cdepro, "UploadException", data);
                        }
                    }
                    else
                    {
                        aUpdateAs = new DockUpdateAs();
                        dt = null;
                        // The row count of dt decides which write runs; a lookup error skips both
                        // writes and goes straight to SaveDockMultiPro.
                        mErr = aUpdateAs.CheckExistException(ExceptObj, out dt);
                        if (mErr != null)
                        {
                            mErr = DockUpdateMs.SaveDockMultiPro(userObj.Cust_ID, cellno, ExceptObj.Cdecrtl, ExceptObj.Cdepro, "UploadException", data);
                        }
                        else
                        {
                            // Rows found lead to UpdateExistExcept; a null table or zero rows lead
                            // to UpdateExcept, and either write's error is routed to
                            // SaveDockMultiPro.
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                mErr = aUpdateAs.UpdateExistExcept(cellno, ExceptObj);
                            }
                            else
                            {
                                mErr = aUpdateAs.UpdateExcept(cellno, ExceptObj);
                            }
                            if (mErr != null)
                            {
                                mErr = DockUpdateMs.SaveDockMultiPro(userObj.Cust_ID, cellno, ExceptObj.Cdecrtl, ExceptObj.Cdepro, "UploadException", data);
                            }
                        }
                    }
                    
                }
                else
                {
                    mErr = "The Pro# is not correct.";
                }
                outData = "OK";
            }
            catch (Exception ex)
            {
                mErr = ex.Message;
                DockSaveError dockerr = new DockSaveError();
                // Type "E" is also used by RemoveException, so these background error records
                // cannot be told apart by type alone.
                dockerr.Save(cellno, "0", "E", mErr);
                mErr = "Error for updating exception info.";
            }

            return GetResult(mErr, outData);
        }
        /// <summary>
        /// Removes regardless of the exception code, unlike UploadException, which removes only for
        /// codes under three characters.
        /// </summary>
        public Result RemoveException(string cellno, string data)
        {
            string mErr = null;
            string outData = null;
            BasicUserInfo userObj;
            Result mResult;
            DataPro aDataPro;
            DockExceptObject ExceptObj;
            DockUpdateAs aUpdateAs;

            try
            {
                if (string.IsNullOrEmpty(data))
                {
                    mErr = "Input Data is null or empty.";
                    return GetResult(mErr, outData);
                }

                mResult = CheckUser(cellno, out userObj);
                if (mResult != null)
                {
                    return mResult;
                }
                aDataPro = new DataPro();
                ExceptObj = aDataPro.GetExceptObj(data);

                DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, ExceptObj.Cdecrtl, ExceptObj.Cdepro, "RemoveException", data);
                
                if (IsNumber(ExceptObj.Cdepro))
                {
                    aUpdateAs = new DockUpdateAs();
                    mErr = aUpdateAs.RemoveExistExcept(cellno, ExceptObj);
                    if (mErr != null)
                    {
                        mErr = DockUpdateMs.SaveDockMultiPro(userObj.Cust_ID, cellno, ExceptObj.Cdecrtl, ExceptObj.Cdepro, "RemoveException", data);
                    }

                }
                else
                {
                    mErr = "The Pro# is not correct.";
                }
                outData = "OK";
            }
            catch (Exception ex)
            {
                mErr = ex.Message;
                DockSaveError dockerr = new DockSaveError();
                dockerr.Save(cellno, "0", "E", mErr);
                mErr = "Error for removing exception info.";
            }

            return GetResult(mErr, outData);
        }
        #endregion

        #region Header upload

        /// <summary>
        /// Has no pro-number check: the parsed header goes straight to UpdateHeader, and Puhtrm
        /// fills the log slot that the detail methods fill with the pro number.
        /// </summary>
        public Result UploadHeader(string cellno, string data)
        {
            string mErr = null;
            string outData = null;
            try
            {
                
                BasicUserInfo userObj;
                Result mResult;
                DataPro aDataPro;
                DockHeaderObject HeaderObj;
                DockUpdateAs aUpdateAs;
                if (string.IsNullOrEmpty(data))
                {
                    mErr = "Input Data is null or empty.";
                    return GetResult(mErr, outData);
                }

                mResult = CheckUser(cellno, out userObj);
                if (mResult != null)
                {
                    return mResult;
                }
                aDataPro = new DataPro();
                HeaderObj = aDataPro.GetHeaderObj(data);

                //write dock upload data log
                DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, HeaderObj.Crhctrl, HeaderObj.Puhtrm, "UploadHeader", data);

                aUpdateAs = new DockUpdateAs();
                mErr = aUpdateAs.UpdateHeader(cellno, HeaderObj);
                if (mErr != null)
                {
                    mErr = DockUpdateMs.SaveDockMultiPro(userObj.Cust_ID, cellno, HeaderObj.Crhctrl, HeaderObj.Puhtrm, "UploadHeader", data);
                }
                outData = "OK";
            }
            catch (Exception)
            {
                // Unlike the detail writes, an exception here is neither sent to DockSaveError nor
                // logged; only this fixed text comes back.
                mErr = "Error for updating header info.";
            }

            return GetResult(mErr, outData);
        }

        #endregion

        #region Add Detail

        /// <summary>
        /// Checks for an existing detail first: rows found lead to UpdateNewDetail, otherwise
        /// DockUpdateAs.AddDetail is called. An error from either the check or the write is routed
        /// to SaveDockMultiPro, as in the other writes.
        /// </summary>
        public Result AddDetail(string cellno, string data)
        {
            string mErr = null;
            string outData = null;
            BasicUserInfo userObj;
            Result mResult;
            DataPro aDataPro;
            DockDetailObject DetailObj;
            DockUpdateAs aUpdateAs;
            System.Data.DataTable dt;
            try
            {
                if (string.IsNullOrEmpty(data))
                {
                    mErr = "Input Data is null or empty.";
                    return GetResult(mErr, outData);
                }

                mResult = CheckUser(cellno, out userObj);
                if (mResult != null)
                {
                    return mResult;
                }
                aDataPro = new DataPro();
                DetailObj = aDataPro.GetDetailObj(data);

                DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, DetailObj.Crdctrl, DetailObj.PhproNo, "AddDetail", data);

                if (IsNumber(DetailObj.PhproNo))
                {
                    aUpdateAs = new DockUpdateAs();
                    dt = null;
                    mErr = aUpdateAs.CheckExistDetail(DetailObj, out dt);
                    if (mErr != null)
                    {
                        mErr = DockUpdateMs.SaveDockMultiPro(userObj.Cust_ID, cellno, DetailObj.Crdctrl, DetailObj.PhproNo, "AddDetail", data);
                    }
                    else
                    {
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            mErr = aUpdateAs.UpdateNewDetail(cellno, DetailObj);
                        }
                        else
                        {                            
                            mErr = aUpdateAs.AddDetail(cellno, DetailObj);
                        }
                        if(mErr != null)
                        {
                            mErr = DockUpdateMs.SaveDockMultiPro(userObj.Cust_ID, cellno, DetailObj.Crdctrl, DetailObj.PhproNo,"AddDetail",data);
                        }
                    }

                    
                }
                else
                {
                    mErr = "The Pro# is not correct.";
                }
                outData = "OK";
            }
            catch (Exception ex)
            {
                mErr = ex.Message;
                DockSaveError dockerr = new DockSaveError();
                dockerr.Save(cellno, "0", "A", mErr);
                // Besides the DockSaveError record with type "A", this path also writes the
                // exception text to Log.
                Log.WriteLog(ex.Message);
                mErr = "Error for adding detail into system.";
            }

            return GetResult(mErr, outData);
        }
        #endregion

        #region GetLoadHeaderByUd
        /// <summary>
        /// Works like GetLoadHeader, except that the door is found from Trm and Unit rather than
        /// given in the request.
        /// </summary>
        public Result GetLoadHeaderByUd(string cellno, string data)
        {
            Result mResult;
            BasicUserInfo userObj;

            if (string.IsNullOrEmpty(data))
            {
                mResult = new Result();
                mResult.Title = "Error";
                mResult.Detail.Add("Input Data is null or empty.");
                return mResult;
            }
            mResult = CheckUser(cellno, out userObj);
            if (mResult != null)
                return mResult;

            //insert into Mobil dock log
            DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, "", "", "GetLoadHeaderByUd", data);

            return LoadHeaderByUd(cellno, data);
        }
        /// <summary>
        /// GetDoorInfoByUd resolves Trm and Unit to a door record, and from there the path matches
        /// LoadHeader by feeding Crctrl, Crunit and Crdes to GetLoadHeader.
        /// </summary>
        private Result LoadHeaderByUd(string cellno, string data)
        {
            string mErr = null;
            string outData = null;
            DataPro aDataPro = new DataPro();
            try
            {
                HdrUnitToDoorObject HdrDoorInfoObj;
                HdrDoorInfoObj = aDataPro.GetHdrUnitToDoorObj(data);
                DockLoadData aDockLoadData = new DockLoadData();

                DockDoorObject doorObj;
                mErr = aDockLoadData.GetDoorInfoByUd(cellno, HdrDoorInfoObj.Trm, HdrDoorInfoObj.Unit, out doorObj);
                if (mErr == null)
                {
                    mErr = aDockLoadData.GetLoadHeader(cellno, doorObj.Crctrl, doorObj.Crunit, doorObj.Crdes, out outData);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.Message);
                mErr = "Error for getting header info by unit.";
            }
            return GetResult(mErr, outData);
        }
        #endregion

        #region GetLoadDetailByProNo
        /// <summary>
        /// Treats the whole data string as the pro number and passes it on without DataPro parsing;
        /// cellno is used only for the user check and the log.
        /// </summary>
        public Result GetLoadDetailByProNo(string cellno, string data)
        {
            Result mResult = new Result();
            BasicUserInfo userObj;

            if (string.IsNullOrEmpty(data))
            {
                mResult.Title = "Error";
                mResult.Detail.Add("Input Data is null or empty.");
                return mResult;
            }

            mResult = CheckUser(cellno, out userObj);
            if (mResult != null) return mResult;

            DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, "", "","GetLoadDetailByProNo", data);

            return LoadDetailByProNo(data);
        }
        private Result LoadDetailByProNo(string data)
        {
            string mErr = null;
            List<string> outData = null;

            try
            {
                DockLoadData aDockLoadData = new DockLoadData();
                mErr=aDockLoadData.GetLoadDetailByProNo(data, out outData);
                // The specific error from GetLoadDetailByProNo is replaced by fixed text; only
                // exceptions have their message written to Log.
                if (mErr != null) mErr = "Cannot get detail info by pro number.";
            }
            catch (Exception ex)
            {
                Log.WriteLog(ex.Message);
                mErr = "Cannot get detail info by pro number.";
            }

            return GetResult(mErr, outData);
        }
        #endregion

        #region Upload Doc Image
        /// <summary>
        /// Skips the user check and request logging; UploadImage does the work, and its error
        /// string decides the Title. Because outData stays null, success gives Detail ["No Detail
        /// Data for the Unit."].
        /// </summary>
        public Result UploadDocImage(string key, string sum, string note, string imgIn)
        {
            string mErr = null;
            List<string> outData = null;

            UploadImage aUploadImage = new UploadImage(key, sum, note, imgIn);
            mErr = aUploadImage.Upload();

            return GetResult(mErr, outData);
        }
        #endregion

        #region GetException
        /// <summary>
        /// Validates only ctrl and prono, which arrive as separate arguments; cellno is left to
        /// CheckUser.
        /// </summary>
        public Result GetExceptionInfo(string cellno, string ctrl, string prono)
        {
            string mErr = null;
            string outData = null;

            try
            {
                if (string.IsNullOrEmpty(ctrl) || string.IsNullOrEmpty(prono))
                {
                    mErr = "Input Data is null or empty.";
                    return GetResult(mErr, outData);
                }
                BasicUserInfo userObj;
                Result mResult;

                mResult = CheckUser(cellno, out userObj);
                if (mResult != null)
                {
                    return mResult;
                }
                // Logged with an empty data field, since this path has no raw request text.
                DockUpdateMs.DataDockMultiPro(userObj.Cust_ID, cellno, ctrl, prono, "GetExceptionInfo", "");
                

                DockLoadData aDockLoadData = new DockLoadData();
                // On success, outData becomes the single Detail line.
                mErr = aDockLoadData.GetExcept(ctrl, prono, out outData);
            }
            catch (Exception)
            {
                mErr = "Error for getting exception info.";
            }
            return GetResult(mErr, outData);
        }

        #endregion


        /// <summary>
        /// Uses long.TryParse with default integer rules: "12345" and " -7 " pass, while null, "",
        /// "12A", "1.5" and values beyond the long range fail.
        /// </summary>
        private bool IsNumber(string value)
        {
            long result;
            return long.TryParse(value, out result);
        }
    }
}
