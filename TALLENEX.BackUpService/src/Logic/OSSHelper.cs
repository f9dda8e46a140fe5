/*
 * Static wrappers over the OSS SDK. Each method creates its own OssClient from the endpoint and
 * key pair and performs a single operation. Failures are logged or turned into a return value,
 * such as a message string, null or a partial list, rather than thrown. Upload and download use
 * the SDK's resumable calls, which keep progress records in a CheckpointDir folder under the
 * application base directory. That folder is shared by both directions.
 */
using Aliyun.OSS;
using Aliyun.OSS.Model;
using BRIVEVEL.Utility.Library;
using System.Net;
using System.IO;
using System;
using Aliyun.OSS.Common;
using Aliyun.OSS.Util;
using System.Collections.Generic;


namespace TALLENEX.Logic
{
    public class OSSHelper
    {
        /// <summary>
        /// 文件上传
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="localfilepath"></param>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public static string ResumableUpload(string endpoint, string bucketName, string accessKeyId, string accessKeySecret, string localfilepath, string objectName)
        {
            if (!File.Exists(localfilepath))
            {
                // A missing local file is reported before any client is created or any request is
                // sent.
                return "文件不存在";
            }
            try
            {
                //记录断点，用于中正续传
                if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir"))
                {
                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir");
                }
                UploadObjectRequest request = new UploadObjectRequest(bucketName, objectName, localfilepath)
                {

                    PartSize = 1048576 * 30,//分片大小
                    ParallelThreadCount = 10,//并发线程数
                    CheckpointDir = AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir",

                }; //若支持断点需要配置此项，注意检查是否具有写权限    
                // The same request is resent on each of up to five attempts. Failed attempts
                // before the last are retried without logging.
                int attempt = 0;//当前重试：第几次重试
                OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
                int maxattempts = 5;//重试总次数
                DateTime start = DateTime.Now;
                for (; attempt < maxattempts; attempt++)
                {
                    try
                    {
                        PutObjectResult result = client.ResumableUploadObject(request);

                        if (result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                        {
                            if (request.UploadStream != null)
                            {
                                request.UploadStream.Close();
                            }
                            if (result.ResponseStream != null)
                            {
                                result.ResponseStream.Close();
                            }
                            // Success is reported as "ok:" followed by the ETag, so callers should
                            // test the prefix rather than compare the whole string.
                            return "ok:" + result.ETag;
                        }
                        else
                        {
                            // On the fifth attempt a non-OK status is returned as text instead of
                            // being retried.
                            if (attempt >= maxattempts - 1)//到达第5次 还未成功
                            {
                                return "HttpStatusCode:" + result.HttpStatusCode;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions on attempts one to four are swallowed so the loop retries.
                        // Only the last one is logged and returned with the "Exception1:" prefix.
                        if (attempt >= maxattempts - 1)//到达第5次 还未成功
                        {
                            Log.WriteLog(e.Message);
                            return "Exception1:" + e.Message;
                        }
                    }

                }

                DateTime end = DateTime.Now;
                Console.WriteLine("时间:" + (end - start).TotalSeconds.ToString("0.0"));
                return "unknown";
            }
            catch (Exception e)
            {
                // The "Exception2:" prefix marks failures outside the retry loop, such as creating
                // the checkpoint folder or building the request or client.
                return "Exception2:" + e.Message;
            }
        }
        /// <summary>
        /// 获取对象属性
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public static OssObject GetObject(string endpoint, string bucketName, string accessKeyId, string accessKeySecret, string objectName)
        {
            try
            {
                OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
                // Any failure, including a missing object, returns null. A returned OssObject
                // holds the object's content stream, which the caller must read and dispose.
                return client.GetObject(bucketName, objectName);
            }
            catch (Exception e)
            {

                return null;
            }
        }
        /// <summary>
        /// 设置生命周期
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="objectName"></param>
        public static void LifecycleRule(string endpoint, string bucketName, string accessKeyId, string accessKeySecret, string objectName)
        {
            try
            {
                OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
                LifecycleRule rule = new LifecycleRule();
                // The rule matches objectName as a key prefix, so every object whose key starts
                // with it expires two minutes after this call. For example, "bak/a" also covers
                // "bak/a2.zip". The fixed rule ID below names the rule.
                rule.ExpirationTime = DateTime.UtcNow.AddMinutes(2); //（优先级最高）到期后 标记删除
                rule.Prefix = objectName;//文件名称
                rule.Status = RuleStatus.Enabled;
                rule.ID = "delete obsoleted files";
                SetBucketLifecycleRequest request = new SetBucketLifecycleRequest(bucketName);
                request.AddLifecycleRule(rule);
                // The bucket's lifecycle configuration is set from this request, which carries
                // only this one rule. Errors are only logged, so callers cannot tell whether the
                // rule was applied.
                client.SetBucketLifecycle(request);
            }
            catch (Exception e)
            {
                Log.WriteLog("设置生命周期失败:" + e.Message);
            }
        }

        /// <summary>
        ///  文件列表
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="startkey">以字符串为开头，可设置成*通配符</param>
        /// <param name="nextMark"></param>
        /// <param name="max_num"></param>
        /// <returns></returns>
        public static ObjectListing GetListObject(string endpoint, string bucketName, string accessKeyId, string accessKeySecret,
            string startkey, string nextMark = "", int max_num = 1000)
        {
            try
            {
                OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
                // An empty marker starts the listing at the first key. One call returns at most
                // max_num keys under the prefix, and null stands for any error.
                ListObjectsRequest request = new ListObjectsRequest(bucketName)
                {
                    Marker = string.IsNullOrEmpty(nextMark) ? string.Empty : nextMark,
                    MaxKeys = max_num,
                    Prefix = startkey
                };
                return client.ListObjects(request);
            }
            catch (Exception e)
            {
                return null;
            }
        }
        /// <summary>
        /// 全部文件列表（分批次查询）
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="startkey"></param>
        /// <param name="nextMark"></param>
        /// <param name="max_num"></param>
        /// <param name="isFindAll">是否查询所有（如文件数量大于max_num时,默认为true-将会分批次查询，每批次查询max_num个文件）</param>
        /// <returns></returns>
        public static List<OssObjectSummary> GetListObjectAll(string endpoint, string bucketName, string accessKeyId, string accessKeySecret,
            string startkey, string nextMark = "", int max_num = 1000, bool isFindAll = true)
        {
            List<OssObjectSummary> data = new List<OssObjectSummary>();
            try
            {
               OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
               bool hasnext = false;
               // Each pass lists up to max_num keys after nextMark, and IsTruncated with
               // NextMarker drive the next pass. For example, 2500 objects with max_num 1000 take
               // three requests returning 1000, 1000 and 500. With isFindAll false, only the first
               // page is read.
               do
               {
                    ListObjectsRequest Request = new ListObjectsRequest(bucketName)
                   {
                       Marker = string.IsNullOrEmpty(nextMark) ? string.Empty : nextMark,
                       MaxKeys = max_num,
                       Prefix = startkey
                   };
                    ObjectListing result = client.ListObjects(Request);
                    if (result == null)
                    {
                        return data;
                    }
                    hasnext = result.IsTruncated;
                    nextMark = result.NextMarker;
                    data.AddRange(result.ObjectSummaries);

                }
               while (hasnext && isFindAll);
                return data;
            }
            catch (Exception e)
            {
                // On an exception the pages gathered so far are returned, so a partial list looks
                // the same as a complete one.
                return data;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="objectName"></param>
        public static void DeleteObject(string endpoint, string bucketName, string accessKeyId, string accessKeySecret, string objectName)
        {
            try
            {
                OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
                client.DeleteObject(bucketName, objectName);
            }
            catch (Exception e)
            {
                // Failures are only logged. The method returns nothing, so callers cannot tell
                // whether the object was removed.
                Log.WriteLog("删除对象失败:" + e.Message);
            }
        }
        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="objectNames"></param>
        public static void DeleteListObject(string endpoint, string bucketName, string accessKeyId, string accessKeySecret, List<string> objectNames)
        {
            try
            {
               OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
               DeleteObjectsRequest Request = new DeleteObjectsRequest(bucketName,objectNames);
               DeleteObjectsResult deleteresult=client.DeleteObjects(Request);
                // A non-OK reply is not an exception, so its response metadata is logged as JSON.
                // Thrown errors are logged in the catch below.
                if (deleteresult.HttpStatusCode != HttpStatusCode.OK)
                {
                    Log.WriteLog("批量删除对象返回:" + JsonHelper.ObjectToJson(deleteresult.ResponseMetadata));
                }
            }
            catch (Exception e)
            {
                Log.WriteLog("批量删除对象失败:" + e.Message);
            }
        }


        /// <summary>
        /// 下载 对象
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="objectName"></param>
        /// <param name="save_filename"></param>
        /// <returns></returns>
        public static string DownloadObject(string endpoint, string bucketName, string accessKeyId, string accessKeySecret, string objectName, string save_filename)
        {
            try
            {
                OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
                // The checkpoint folder is optional here. If it cannot be created, CheckpointDir
                // is set to "" and the download still runs.
                bool hascheckpointdir = false;
                if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir"))
                {
                    try
                    {
                        Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir");
                        hascheckpointdir = true;
                    }
                    catch (Exception ex)
                    {
                        hascheckpointdir = false;
                    }
                }
                else
                {
                    hascheckpointdir = true;
                }
                DownloadObjectRequest request = new DownloadObjectRequest(bucketName, objectName, save_filename)
                {

                    PartSize = 8 * 1024 * 1024,
                    ParallelThreadCount = 10,
                    CheckpointDir = hascheckpointdir ? AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir" : "",
                };
                client.ResumableDownloadObject(request);
                return "ok";
            }
            catch (Exception e)
            {
                Log.WriteLog("下载云盘文件异常:" + e.Message);
                // The result is "ok" or the bare exception message, without the prefixes that
                // ResumableUpload uses.
                return e.Message;
            }
        }




    }

}
