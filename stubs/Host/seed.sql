-- A small dataset for the README's tries: one robot, member groups, members with a three-level
-- inviter chain, a group owner, and Taobao, JD and Pinduoduo orders.
INSERT INTO fl_robot_info (id, name) VALUES (1, '小助手');
INSERT INTO fl_member_group (id, name) VALUES (1, '普通会员'), (2, '黄金会员'), (3, '钻石会员');
INSERT INTO fl_member_info (id, username, usernick, robot_type, robot_name, buy_point, sum_point, rew_point, cur_point, ext_point, private_ratio, group_id, inviter_id, status, remark, alipay_num, alipay_name, ignore_group_update, crt_time, upd_time) VALUES
 (1, 'wxid_top', '顶级', 1, '小助手', 0, 20, 5, 20, 0, 0, 3, 0, 0, '', 'top@alipay', '张三', 1, NOW(), NOW()),
 (2, 'wxid_lv2', '二级', 1, '小助手', 0, 15, 3, 15, 0, 0, 2, 1, 0, '', 'lv2@alipay', '李四', 0, NOW(), NOW()),
 (3, 'wxid_lv1', '一级', 1, '小助手', 0, 10, 2, 10, 0, 0, 1, 2, 0, '', 'lv1@alipay', '王五', 0, NOW(), NOW()),
 (4, 'wxid_buyer', '买家', 1, '小助手', 8, 12, 1, 12, 0, 0, 1, 3, 0, '', 'buyer@alipay', '赵六', 0, NOW(), NOW()),
 (5, 'wxid_app1', '老用户', 1, '小助手', 0, 8, 0, 8, 0, 0, 1, 0, 0, '', '', '', 0, NOW(), NOW()),
 (6, 'wxid_hold', '占位用户', 1, '小助手', 0, 0, 0, 0, 0, 0, 1, 0, 0, '', '', '', 0, NOW(), NOW()),
 (7, 'wxid_owner', '群主', 1, '小助手', 0, 0, 0, 0, 0, 0, 2, 0, 0, '', '', '', 0, NOW(), NOW());
INSERT INTO fl_group_person (groupid, mid) VALUES ('g1@chatroom', 7);
INSERT INTO fl_order_alimama (trade_id, trade_parent_id, num_iid, item_title, item_num, alipay_total_price, pub_share_pre_fee, commission, tk_status, create_time, msg_groupid, db_userid, db_point, db_userpoint, db_status, db_endtime) VALUES
 ('20001000000001', '20001000000001', '6001', '保温杯', 1, 59.9, 6, 0, 12, NOW(), 'g1@chatroom', 0, '{"Type":0,"Commission":0,"SumPoint":0,"UserPoint":0,"AwardOne":0,"AwardTwo":0,"AwardThree":0,"AwardCreate":0}', 0, 12, NOW()),
 ('20001000000002', '20001000000002', '6002', '数据线', 1, 19.9, 2, 0, 12, NOW(), 'g1@chatroom', 0, '{"Type":0,"Commission":0,"SumPoint":0,"UserPoint":0,"AwardOne":0,"AwardTwo":0,"AwardThree":0,"AwardCreate":0}', 0, 12, NOW()),
 ('20001000000003', '20001000000003', '6003', '雨伞', 1, 29.9, 3, 0, 12, NOW(), '', 0, '{"Type":0,"Commission":0,"SumPoint":0,"UserPoint":0,"AwardOne":0,"AwardTwo":0,"AwardThree":0,"AwardCreate":0}', 0, 12, NOW()),
 ('20001000000004', '20001000000004', '6004', '蓝牙耳机', 1, 199, 20, 18, 14, NOW(), 'g1@chatroom', 4, '{"Type":0,"Commission":0,"SumPoint":10,"UserPoint":6,"AwardOne":2,"AwardTwo":1,"AwardThree":0.6,"AwardCreate":0.4}', 6, 14, NOW()),
 ('20001000000005-1', '20001000000005', '6005', '洗衣液', 2, 89, 10, 12, 3, NOW(), 'g1@chatroom', 0, '{"Type":0,"Commission":0,"SumPoint":0,"UserPoint":0,"AwardOne":0,"AwardTwo":0,"AwardThree":0,"AwardCreate":0}', 0, 3, NOW()),
 ('20001000000006', '20001000000006', '6006', '纸巾', 1, 9.9, 1, 0, 12, NOW(), '', 0, '{"Type":0,"Commission":0,"SumPoint":0,"UserPoint":0,"AwardOne":0,"AwardTwo":0,"AwardThree":0,"AwardCreate":0}', 0, 12, NOW());
INSERT INTO fl_order_jingdong (orderId, skuId, skuName, skuNum, estimateCosPrice, estimateFee, actualFee, orderTime, msg_groupid, db_userid, db_point, db_userpoint, db_status, db_endtime) VALUES
 (30001000000001, 1001, '电饭煲', 1, 299, 8, 10, NOW(), 'g1@chatroom', 0, '{"Type":0,"Commission":0,"SumPoint":0,"UserPoint":0,"AwardOne":0,"AwardTwo":0,"AwardThree":0,"AwardCreate":0}', 0, 3, NOW()),
 (30001000000002, 1002, '台灯', 1, 99, 5, 0, NOW(), '', 0, '{"Type":0,"Commission":0,"SumPoint":0,"UserPoint":0,"AwardOne":0,"AwardTwo":0,"AwardThree":0,"AwardCreate":0}', 0, 12, NOW()),
 (30001000000003, 1003, '键盘', 1, 159, 6, 0, NOW(), 'g1@chatroom', 4, '{"Type":0,"Commission":0,"SumPoint":4,"UserPoint":3,"AwardOne":0.6,"AwardTwo":0.2,"AwardThree":0.1,"AwardCreate":0.1}', 3, 14, NOW());
INSERT INTO fl_order_pinduoduo (order_sn, goods_id, promotion_amount, order_create_time, msg_groupid, db_userid, db_point, db_userpoint, db_endtime) VALUES
 ('201213-0001', '7001', 3, NOW(), '', 0, '{"Type":0,"Commission":0,"SumPoint":0,"UserPoint":0,"AwardOne":0,"AwardTwo":0,"AwardThree":0,"AwardCreate":0}', 0, NOW());
