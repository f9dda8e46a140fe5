/*
 * Wraps Aliyun OSS SDK calls used for cloud backup storage: resumable multipart upload and
 * download, fetching one object, paged listing, single and batch delete, and setting a bucket
 * lifecycle rule. Every method is static and builds a fresh OssClient from the endpoint and access
 * key pair passed in, and the only shared state is the CheckpointDir folder under the application
 * base directory, where upload and download keep their resume progress. Failures are not thrown to
 * the caller; they come back as status strings, null, a partial list or only a log entry, so
 * callers must inspect the return value.
 */
using Aliyun.OSS;
using Aliyun.OSS.Model;
using BRIVEVEL.Utility.Library;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace TALLENEX.Logic
{
    public class OSSHelper
    {
        /// <summary>
        /// 阿里云-OSS-断点续传
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="localfilepath"></param>
        /// <param name="objectName"></param>
        /// <returns></returns>
        public static string ResumableUpload(string endpoint, string bucketName, string accessKeyId, string accessKeySecret,
            string localfilepath, string objectName)
        {
            // A missing local file is reported as a plain message string; success is recognised by
            // the "ok:" prefix, so callers must test the prefix rather than check for an
            // exception.
            if (!File.Exists(localfilepath))
            {
                return "文件不存在";
            }
            try
            {
                // The checkpoint folder must exist before the request is built, because the
                // resumable upload writes its progress file there.
                if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir"))
                {
                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir");
                }
                //创建上传文件的请求对象UploadObjectRequest
                UploadObjectRequest uploadRequest = new UploadObjectRequest(bucketName, objectName, localfilepath)
                {
                    //指定分片大小
                    PartSize = 1024 * 1024 * 30,
                    //指定线程数
                    ParallelThreadCount = 10,
                    //指定断点文件存放路径
                    CheckpointDir = AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir",
                };
                // The request is built once and reused by every attempt, so a retry resumes from
                // the checkpoint file instead of starting over; with 30 MB parts (31,457,280
                // bytes) a 100 MB file splits into four parts, three full and one of about 10 MB,
                // sent by up to ten threads.
                var i = 0;
                //创建OSSCLIENT实例
                OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
                // Up to five attempts, i = 0 to 4; a non-OK status or exception on attempts 0 to 3
                // is ignored and the loop tries again, while on attempt 4 the method returns
                // "HttpStatusCode:..." or logs and returns "Exception1:...".
                var trynum = 5;
                DateTime start = DateTime.Now;
                for (; i < trynum; i++)
                {
                    try
                    {
                        //执行断点上传文件
                        PutObjectResult result = client.ResumableUploadObject(uploadRequest);
                        if (result.HttpStatusCode == HttpStatusCode.OK)
                        {
                            //关闭文件流
                            if (uploadRequest.UploadStream != null)
                            {
                                // On success the streams are closed before returning, and the
                                // result string carries the ETag after the "ok:" prefix.
                                uploadRequest.UploadStream.Close();
                            }
                            if (result.ResponseStream != null)
                            {
                                result.ResponseStream.Close();
                            }

                            return "ok:" + result.ETag;
                        }
                        else
                        {
                            if (i >= trynum - 1)
                            {
                                return "HttpStatusCode:" + result.HttpStatusCode;
                            }
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        if (i >= trynum - 1)
                        {
                            Log.WriteLog(ex.Message, false);
                            return "Exception1:" + ex.Message;
                        }
                    }
                }
                DateTime end = DateTime.Now;
                Console.WriteLine("时间:" + (end - start).TotalSeconds.ToString("0.0"));
                return "unknown";
            }
            catch (Exception ex)
            {
                // The "Exception2:" prefix marks failures outside the retry loop, such as creating
                // the checkpoint folder or building the client.
                return "Exception2:" + ex.Message;
            }
        }

        /// <summary>
        /// 阿里云-OSS-获取Object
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
                // Null is returned for any exception, so a missing object, bad credentials and
                // network errors all look the same to the caller.
                return client.GetObject(bucketName, objectName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 阿里云-OSS-设置生命周期规则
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
                var rule = new LifecycleRule();
                // Objects whose keys start with objectName get an expiry about two minutes past
                // the current UTC time, which works as a delayed delete of that prefix; the
                // request carries only this one rule with a fixed ID, and errors are just logged.
                rule.ExpirationTime = DateTime.UtcNow.AddMinutes(2);
                rule.Prefix = objectName;
                rule.Status = RuleStatus.Enabled;
                rule.ID = "delete obsoleted files";
                var request = new SetBucketLifecycleRequest(bucketName);
                request.AddLifecycleRule(rule);
                client.SetBucketLifecycle(request);
            }
            catch (Exception e)
            {
                Log.WriteLog("设置生命周期失败:" + e.Message);
            }
        }

        /// <summary>
        /// 阿里云-OSS-遍历Object
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="startkey">可为空</param>
        /// <param name="nextMark">可为空</param>
        /// <param name="max_num"></param>        
        /// <returns></returns>
        public static ObjectListing GetListObject(string endpoint, string bucketName, string accessKeyId, string accessKeySecret
            , string startkey, string nextMark = "", int max_num = 1000)
        {
            try
            {
                OssClient client = new Aliyun.OSS.OssClient(endpoint, accessKeyId, accessKeySecret);
                // Fetches one page of at most max_num keys under the prefix startkey; a null or
                // empty nextMark starts from the first key, otherwise the listing continues after
                // that key, and null comes back on any exception.
                var listObjectsRequest = new ListObjectsRequest(bucketName)
                {
                    Marker = string.IsNullOrEmpty(nextMark) ? string.Empty : nextMark,
                    MaxKeys = max_num,
                    Prefix = startkey
                };
                return client.ListObjects(listObjectsRequest);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 阿里云-OSS-遍历Object
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="startkey"></param>
        /// <param name="nextMark"></param>
        /// <param name="max_num"></param>
        /// <param name="isFindAll"></param>
        /// <returns></returns>
        public static List<OssObjectSummary> GetListObjectAll(string endpoint, string bucketName, string accessKeyId, string accessKeySecret
            , string startkey, string nextMark = "", int max_num = 1000, bool isFindAll = true)
        {
            // The list is created before the try block so that the catch can hand back whatever
            // pages were collected before the error.
            List<OssObjectSummary> objects = new List<OssObjectSummary>();
            try
            {
                OssClient client = new Aliyun.OSS.OssClient(endpoint, accessKeyId, accessKeySecret);
                var istruncated = false;
                //一次查出全部
                do
                {
                    // Each pass builds a new request carrying the marker from the page before,
                    // starting from nextMark, or from the first key when it is empty.
                    var listObjectsRequest = new ListObjectsRequest(bucketName)
                    {
                        Marker = string.IsNullOrEmpty(nextMark) ? string.Empty : nextMark,
                        MaxKeys = max_num,
                        Prefix = startkey
                    };
                    var listObjectResult = client.ListObjects(listObjectsRequest);
                    if (listObjectResult == null)
                    {
                        return objects;
                    }
                    // IsTruncated tells whether more keys remain; with isFindAll false the loop
                    // stops after the first page whatever this flag says.
                    istruncated = listObjectResult.IsTruncated;
                    // The page's NextMarker becomes the next Marker; with max_num 1000 and 2,500
                    // matching keys the loop makes three calls that add 1000, 1000 and 500
                    // summaries.
                    nextMark = listObjectResult.NextMarker;

                    objects.AddRange(listObjectResult.ObjectSummaries);

                } while (istruncated && isFindAll);

                return objects;
            }
            catch (Exception)
            {
                // On an exception the partial list is returned with no flag, so the caller cannot
                // tell an interrupted listing from a complete one.
                return objects;
            }
        }

        /// <summary>
        /// 阿里云-OSS-删除Object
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
                // Errors, including failed requests, are only logged, and the method returns
                // normally either way.
                client.DeleteObject(bucketName, objectName);
            }
            catch (Exception e)
            {
                Log.WriteLog("删除对象失败:" + e.Message);
            }
        }

        /// <summary>
        /// 阿里云-OSS-删除多个Object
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

                // All names go into one batch request; a non-OK status logs the response metadata
                // as JSON and an exception logs its message, and nothing is returned, so callers
                // cannot learn which keys were not deleted.
                DeleteObjectsRequest request = new DeleteObjectsRequest(bucketName, objectNames);
                DeleteObjectsResult result = client.DeleteObjects(request);

                if (result.HttpStatusCode != HttpStatusCode.OK)
                {
                    Log.WriteLog("批量删除对象返回:" + JsonHelper.ObjectToJson(result.ResponseMetadata), false);
                }
            }
            catch (Exception e)
            {
                Log.WriteLog("批量删除对象失败:" + e.Message, false);
            }
        }

        /// <summary>
        /// 阿里云-OSS-断点下载
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="bucketName"></param>
        /// <param name="accessKeyId"></param>
        /// <param name="accessKeySecret"></param>
        /// <param name="objectName"></param>
        /// <param name="save_filename"></param>
        /// <returns></returns>
        public static string DownloadObject(string endpoint, string bucketName, string accessKeyId, string accessKeySecret,
            string objectName, string save_filename)
        {
            try
            {
                OssClient client = new OssClient(endpoint, accessKeyId, accessKeySecret);
                // If the checkpoint folder cannot be created, the download still runs, with an
                // empty CheckpointDir in place of a failure.
                bool ischeckpointdir = false;
                if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir"))
                {
                    try
                    {
                        Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir");
                        ischeckpointdir = true;
                    }
                    catch (Exception)
                    {
                        ischeckpointdir = false;
                    }
                }
                else
                {
                    ischeckpointdir = true;
                }
                // 创建DownloadObjectRequest对象
                DownloadObjectRequest request = new DownloadObjectRequest(bucketName, objectName, save_filename)
                {
                    // 指定分片大小
                    PartSize = 1024 * 1024 * 8,//8M

                    // 指定线程数
                    ParallelThreadCount = 10,//10线程

                    // 设置断点文件存储目录，例如存储文件下载的进度信息等
                    CheckpointDir = ischeckpointdir ? AppDomain.CurrentDomain.BaseDirectory + "CheckpointDir" : "",
                };
                // Runs with 8 MB parts (8,388,608 bytes, so a 50 MB object takes seven parts, the
                // last of them 2 MB) across ten threads and returns "ok" once the call completes
                // without an exception.
                client.ResumableDownloadObject(request);
                return "ok";
            }
            catch (Exception ex)
            {
                Log.WriteLog("下载云盘文件异常:" + ex.Message, false);
                // The raw exception message is returned, so any result other than "ok" is error
                // text and has already been logged.
                return ex.Message;
            }
        }
    }
}
